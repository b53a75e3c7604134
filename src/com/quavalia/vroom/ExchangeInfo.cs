/*
 * The constructor sets both values once, and the private setters keep them read-only to other
 * classes.
 */
using UnityEngine;

namespace com.quavalia.vroom
{
	/// <summary>
	/// 通道贴图相对红色通道的平铺与附加旋转
	/// </summary>
	public class ExchangeInfo
	{
		public Vector2 Tiling { get; private set; }

		public float DeltaRotation { get; private set; }

		public ExchangeInfo(float tilingX, float tilingY, float deltaRotation)
		{
			Tiling = new Vector2(tilingX, tilingY);
			DeltaRotation = deltaRotation;
		}
	}
}
