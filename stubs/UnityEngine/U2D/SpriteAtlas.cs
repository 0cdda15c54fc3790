// Stands in for Unity's engine: UnityEngine.U2D.SpriteAtlas.
namespace UnityEngine.U2D
{
	public class SpriteAtlas : Object
	{
	}
}
