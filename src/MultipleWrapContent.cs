using System.Collections.Generic;
using com.quavalia.vroom;
using UnityEngine;

/// <summary>
/// Room scene list of the home view: several SceneItems per line.
/// </summary>
public class MultipleWrapContent : WrapContentBase
{
	/// <summary>
	/// Binds the rooms to the SceneItems in order: each first shows the placeholder and empty labels, then its room's
	/// data (thumbnail when it arrives, names, use count, download state).
	/// </summary>
	public void InitializeRooms(List<RoomSceneItemModel> rooms)
	{
		InstantiateItems(rooms.Count, (item, index) =>
		{
			SceneItem sceneItem = item.GetComponent<SceneItem>();
			sceneItem.InitRoomScene(rooms[index], false);
			sceneItem.SetItems();
		}, null);
	}

	/// <summary>
	/// A reused item loses its selection border; SceneItem puts it back on the item that gets the current room.
	/// </summary>
	protected override void SetItemValue(Transform t)
	{
		base.SetItemValue(t);
		SceneItem sceneItem = t.GetComponent<SceneItem>();
		if (sceneItem != null && sceneItem.Value)
			sceneItem.Value = false;
	}
}
