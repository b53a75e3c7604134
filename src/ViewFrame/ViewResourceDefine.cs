/*
 * Maps view and item ids to prefab names under Resources folders. When views are loaded, ViewDir
 * is put in front of the names in viewPath. ItemDir and itemPath hold the same kind of lookup for
 * list item prefabs.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ViewFrame
{
	public  class ViewResourceDefine
	{
		#region Paths
		

		
		public static string ViewDir
		{
			get { return "Views/"; }
		}

		
		
		public static string ItemDir
		{
			get { return  "Item/";}
		}
		
		/// <summary>
		/// Keyed by the integer value of ViewID, which is how ViewManager looks it up. Export and
		/// Save share the View_Save prefab, but instances are registered per id, so each id gets
		/// its own copy.
		/// </summary>
		public static Dictionary<int ,string> viewPath =  new	Dictionary<int ,string>
		{
			{(int)ViewID.ViewID_Home, "View_Home"},
			{(int)ViewID.ViewID_SceneFilter, "View_SceneFilter"},
			{(int)ViewID.ViewID_Main, "View_Main"},
			{(int)ViewID.ViewID_ProductCatagoryFilter, "View_ProductCatalogFilter"},
			{(int)ViewID.ViewID_PaveFilter, "View_PaveFilter"},
			{(int)ViewID.ViewID_BrickFilter, "View_BrickFilter"},
			{(int)ViewID.ViewID_Export, "View_Save"},
			{(int)ViewID.ViewID_Save, "View_Save"},
			{(int)ViewID.ViewID_SchemePreview, "View_SchemePreview"},
			{(int)ViewID.ViewID_Setting, "View_Settings"}
			


		};


		public static Dictionary<ItemID ,string> itemPath =  new Dictionary<ItemID ,string>
		{
			{ItemID.ItemID_PaveToggle, "Prefab_PaveToggle"},
			{ItemID.ItemID_PaveCategoriesToggle, "Prefab_PaveCatalogToggle"},
			{ItemID.ItemID_BrickToggle, "Prefab_BrickItem"},
			{ItemID.ItemID_AreaToggle, "Prefab_AreaItem"},
			{ItemID.ItemID_HidePaveArea, "Prefab_HidePaveAreaToggle"},
			{ItemID.ItemID_ReflectionAreaToggle, "Prefab_ReflectionAreaToggle"},
			{ItemID.ItemID_Frist_ProductCategory, "Prefab_FristCatalogToggle"},
			{ItemID.ItemID_Second_ProductCategory, "Prefab_SecondCatalogToggle"}

			
			
		};
		#endregion
	}

}
