/*
 * Holds one reflection area of a room scene: its type, a name and its Transform, all set through
 * the constructor.
 */
using UnityEngine;

namespace com.quavalia.vroom
{
    public class RoomSceneReflectionAreaItem : ItemModel
	{
        public string name;
		public 		SceneReflectionAreaType 	type;
		public 		Transform                    transform;

		public RoomSceneReflectionAreaItem(SceneReflectionAreaType type, string name, Transform transform)
		{
			this.name = name;		
			this.type = type;
			this.transform = transform;	
		}
	}
	
}
