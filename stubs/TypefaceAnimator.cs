// Stand-in for Typeface Animator, a text-animation asset that no registry here serves: Play only marks
// that the animation runs; nothing is drawn.
using UnityEngine;

public class TypefaceAnimator : MonoBehaviour
{
    public bool isPlaying;

    public void Play() { isPlaying = true; }
}
