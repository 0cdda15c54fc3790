// Stands in for DOTween (DG.Tweening, by Demigiant): the callback delegates and the getter/setter
// delegates of DOTween.To.
namespace DG.Tweening
{
	public delegate void TweenCallback();

	public delegate void TweenCallback<in T>(T value);
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T pNewValue);
}
