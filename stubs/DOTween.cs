// Stand-in for DOTween (DG.Tweening), a tweening asset that no registry here serves. There are no parent
// transforms in the engine stand-in, so local is world; the move ends at once instead of over the duration.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Returns nothing, while DOTween returns the tween it starts.
        /// </summary>
        public static void DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            target.position = new Vector3(endValue, target.position.y, target.position.z);
        }
    }
}
