/*
 * Finds the tagged reflection areas under the room scene's skybox and builds area lists from them.
 * GetSkyBoxAreaTranformList sorts skybox children into SceneReflectionAreaType and Transform pairs
 * by name prefix. The other list builders read such pairs from the current room scene instance and
 * attach a display name; the reflection item list also attaches the area's current alpha. Alpha is
 * read from and written to the UITexture components under an area's transform. The getters hand
 * their results to callbacks, which they invoke synchronously before returning.
 */
using System;

using System.Collections.Generic;

using UnityEngine;

using com.quavalia.vroom;

using Constants = com.quavalia.vroom.Constants;

namespace com.quavalia.vroom
{

public sealed class SkyBoxAreaUtility

{

	#region STATIC FUNCTIONS



	/// <summary>
	/// Sets the alpha of the UITexture on each direct child, so one value applies to every panel of
	/// the area at once. Children named ignore, in any letter case, keep their alpha.
	/// </summary>
	public static void ChangeReflectionAreaColorAlpha( Transform transform, float value )

	{

		if( transform != null )

		{

			foreach( Transform child in transform )

			{
				if( child.name.ToLower() == "ignore" )
				{
					continue;
				}
				
				UITexture texture = child.GetComponent<UITexture>();
				
				if( texture != null )
				{
					texture.alpha = value;
				}
			}
		}
	}

	/// <summary>
	/// Reports the alpha of the first UITexture found on the transform or its descendants and
	/// treats it as the value for the whole area. Nothing is reported when the transform has no
	/// children or no texture.
	/// </summary>
	public static void GetReflectionAreaColorAlpha( Transform transform, Action< float > callback )

	{

		if( transform != null && transform.childCount > 0 )


		{

			UITexture texture = transform.GetComponentInChildren< UITexture >();



			if( callback != null && texture != null )

			{

				callback(texture.alpha);

			}

		}

	}

	/// <summary>

	/// 获取启用反射率的区域

	/// </summary>

	/// <param name="callback"></param>

	public static void GetSkyBoxReflectItemModelList( Action< List< RoomSceneReflectionItemModel > > callback )


	{

		// Without a current room scene, the callback receives null rather than an empty list.
		if( AppConfig.CurrentRoomSceneInstance == null )

		{

			callback( null );

			return;

		}



		// 取得Type与transform的映射

		List< KeyValuePair< SceneReflectionAreaType, Transform > > defindAreaList = AppConfig.CurrentRoomSceneInstance.GetSceneAreaTypeList();



		if( defindAreaList == null || defindAreaList.Count < 0 )

		{

			callback( null );

			return;

		}



		List< RoomSceneReflectionItemModel > areaList = new List< RoomSceneReflectionItemModel >();



		foreach( KeyValuePair< SceneReflectionAreaType, Transform > type in defindAreaList )

		{

				// The callback runs synchronously inside GetReflectionAreaColorAlpha, so areaList
				// is filled before it is handed on. An area without children or textures adds no
				// entry. Keys outside the six listed types, such as BOX, are skipped.
				GetReflectionAreaColorAlpha( type.Value, ( float value ) =>

															  {

						if( type.Key == SceneReflectionAreaType.FLOOR )

						{

							// The key's enum name becomes the item code, which is what
							// GetSkyBoxReflectAreaByCode compares against.
							areaList.Add( new RoomSceneReflectionItemModel( SceneReflectionAreaType.FLOOR.ToString() , "地面", value ) );

						}

						else if( type.Key == SceneReflectionAreaType.WALL )

						{

							areaList.Add( new RoomSceneReflectionItemModel( SceneReflectionAreaType.WALL.ToString(), "墙面", value ) );

						}

						else if( type.Key == SceneReflectionAreaType.BJQ )

						{

							areaList.Add( new RoomSceneReflectionItemModel( SceneReflectionAreaType.BJQ.ToString(), "背景墙", value ) );

						}

						else if( type.Key == SceneReflectionAreaType.DX )

						{

							areaList.Add( new RoomSceneReflectionItemModel( SceneReflectionAreaType.DX.ToString(), "地线", value ) );

						}

						else if( type.Key == SceneReflectionAreaType.GLASS )

						{

							areaList.Add( new RoomSceneReflectionItemModel( SceneReflectionAreaType.GLASS.ToString(), "玻璃面", value ) );

						}

						else if( type.Key == SceneReflectionAreaType.LMZ )

						{

							areaList.Add( new RoomSceneReflectionItemModel( SceneReflectionAreaType.LMZ.ToString(), "罗马柱", value ) );

						}



					} );



		}



		if( callback != null )


		{


				callback( areaList );


		}

	}

	/// <summary>

	/// 根据code获得环境物体类型

	/// </summary>

	/// <param name="code"></param>

	/// <param name="callback"></param>

	public static void GetSkyBoxReflectAreaByCode( string code, Action< KeyValuePair< SceneReflectionAreaType, Transform > > callback )

	{

		if( string.IsNullOrEmpty( code ) || AppConfig.CurrentRoomSceneInstance == null )

		{

			if( callback != null )

			{

				callback( default( KeyValuePair< SceneReflectionAreaType,Transform > ) );

			}



			return;

		}



		List< KeyValuePair< SceneReflectionAreaType, Transform > > list = AppConfig.CurrentRoomSceneInstance.GetSceneAreaTypeList();



		// Matching is by exact, case-sensitive enum name, for example FLOOR. With no match, Find
		// returns the default pair, whose Value is null.
		KeyValuePair< SceneReflectionAreaType, Transform > result = list.Find(


						( KeyValuePair< SceneReflectionAreaType, Transform > item ) => 

						{

							return item.Key.ToString() == code;

						} );


		if( callback != null )

		{

			callback( result );

		}



	}

	public static void GetSkyBoxReflectAreaList( Action< List< RoomSceneReflectionAreaItem > > callback )

	{



		if( AppConfig.CurrentRoomSceneInstance == null )

		{

			callback( null );

			return;

		}



		// 取得Type与transform的映射

		List< KeyValuePair< SceneReflectionAreaType, Transform > > defindAreaList = AppConfig.CurrentRoomSceneInstance.GetSceneAreaTypeList();



		if( defindAreaList == null || defindAreaList.Count < 0 )

		{

			callback( null );

			return;

		}



		List< RoomSceneReflectionAreaItem > areaList = new List< RoomSceneReflectionAreaItem >();



		// Uses the same six-type mapping as the reflection item list, but carries the Transform
		// instead of the alpha. Other keys, such as BOX, are dropped.
		foreach( KeyValuePair< SceneReflectionAreaType, Transform > item in defindAreaList )

		{


			if( item.Key == SceneReflectionAreaType.FLOOR )

			{

				areaList.Add( new RoomSceneReflectionAreaItem( SceneReflectionAreaType.FLOOR, "地面", item.Value ) );

			}

			else if( item.Key == SceneReflectionAreaType.WALL )

			{

				areaList.Add( new RoomSceneReflectionAreaItem( SceneReflectionAreaType.WALL, "墙面", item.Value ) );

			}

			else if( item.Key == SceneReflectionAreaType.BJQ )

			{

				areaList.Add( new RoomSceneReflectionAreaItem( SceneReflectionAreaType.BJQ, "背景墙", item.Value ) );

			}

			else if( item.Key == SceneReflectionAreaType.DX )

			{

				areaList.Add( new RoomSceneReflectionAreaItem( SceneReflectionAreaType.DX, "地线", item.Value ) );

			}

			else if( item.Key == SceneReflectionAreaType.GLASS )

			{

				areaList.Add( new RoomSceneReflectionAreaItem( SceneReflectionAreaType.GLASS, "玻璃面", item.Value ) );

			}

			else if( item.Key == SceneReflectionAreaType.LMZ )

			{

				areaList.Add( new RoomSceneReflectionAreaItem( SceneReflectionAreaType.LMZ, "罗马柱", item.Value ) );

			}


		}



		if( callback != null )


		{


				callback( areaList );


		}

	}

	/// <summary>

	/// 取得拼接和贴图区域标记



	/// </summary>

	/// <param name="callback"></param>

	public static void GetSkyBoxAreaTranformList( Action< List< KeyValuePair< SceneReflectionAreaType, Transform > > > callback )

	{



		// The skybox is searched for beside the mesh root, under its parent.
		Transform roomSceneTransform = AppConfig.RoomSceneMeshRoot.parent ;

		if( roomSceneTransform == null || roomSceneTransform.childCount <= 0 )

		{

			callback( null );

			return;

		}



		// Constants.sSkybox names the skybox child. If that child is absent, the callback receives
		// null.
		Transform skyBoxTransform = GameUtility.FindChild< Transform >( roomSceneTransform, Constants.sSkybox );



		if( skyBoxTransform == null )

		{

			callback( null );

			return;

		}



		List< KeyValuePair< SceneReflectionAreaType, Transform > > defindAreaList = new List< KeyValuePair< SceneReflectionAreaType, Transform > >();



		foreach( Transform child in skyBoxTransform ) 

		{

			// Only children that have children of their own are counted, and a child named ignore
			// in any case is skipped.
			if( child.childCount > 0 && child.name.ToLower() != "ignore" )

			{

				// Prefixes are compared against the lowercased enum name, and StartsWith is
				// case-sensitive. A child named floor_01 therefore maps to FLOOR, while Floor_01
				// matches nothing. The first matching prefix in this order wins.
				if( child.name.StartsWith( SceneReflectionAreaType.BOX.ToString().ToLower() ) )

				{

					defindAreaList.Add( new KeyValuePair<SceneReflectionAreaType, Transform>( SceneReflectionAreaType.BOX , child ) );

				}

				else if( child.name.StartsWith( SceneReflectionAreaType.WALL.ToString().ToLower() ) )

				{

					defindAreaList.Add( new KeyValuePair<SceneReflectionAreaType, Transform>( SceneReflectionAreaType.WALL , child ) );

				}

				else if( child.name.StartsWith( SceneReflectionAreaType.FLOOR.ToString().ToLower() ) )

				{

					defindAreaList.Add( new KeyValuePair<SceneReflectionAreaType, Transform>( SceneReflectionAreaType.FLOOR , child ) );

				}

				else if( child.name.StartsWith( SceneReflectionAreaType.BJQ.ToString().ToLower() ) )

				{

					defindAreaList.Add( new KeyValuePair<SceneReflectionAreaType, Transform>( SceneReflectionAreaType.BJQ , child ) );

				}

				else if( child.name.StartsWith( SceneReflectionAreaType.DX.ToString().ToLower() ) )

				{

					defindAreaList.Add( new KeyValuePair<SceneReflectionAreaType, Transform>( SceneReflectionAreaType.DX , child ) );

				}

				else if( child.name.StartsWith( SceneReflectionAreaType.GLASS.ToString().ToLower() ) )

				{

					defindAreaList.Add( new KeyValuePair<SceneReflectionAreaType, Transform>( SceneReflectionAreaType.GLASS , child ) );

				}

				else if( child.name.StartsWith( SceneReflectionAreaType.LMZ.ToString().ToLower() ) )

				{

					defindAreaList.Add( new KeyValuePair<SceneReflectionAreaType, Transform>( SceneReflectionAreaType.LMZ , child ) );

				}



			}

		}

		// The list may be empty when no child matches.
		if( callback != null )


		{


				callback( defindAreaList );


		}

	}

	#endregion

}

}
