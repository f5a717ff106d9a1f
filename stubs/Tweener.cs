// Stand-in for the tweening library behind Component.Tweener: nothing in the project starts a
// tween, so it holds none and Update has nothing to advance.
namespace Indigo.Core
{
    public class Tweener
    {
        public void Update(float elapsed)
        {
        }
    }
}
