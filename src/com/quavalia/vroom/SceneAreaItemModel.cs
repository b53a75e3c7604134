/*
 * The constructor sets the name, transform and paving type once, and the private setters keep them
 * read-only to other classes.
 */
using UnityEngine;

namespace com.quavalia.vroom
{
	/// <summary>
	/// 区域列表中的一个铺贴区域（网格）
	/// </summary>
	public class SceneAreaItemModel
	{
		public string AreaName { get; private set; }

		public Transform AreaTransform { get; private set; }

		public PavingAreaType AreaType { get; private set; }

		public SceneAreaItemModel(string areaName, Transform areaTransform, PavingAreaType areaType)
		{
			AreaName = areaName;
			AreaTransform = areaTransform;
			AreaType = areaType;
		}
	}
}
