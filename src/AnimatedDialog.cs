using UnityEngine;
using UnityEngine.Events;

namespace Spectral
{
    /// <summary>
    /// Dialog box that plays its AnimatedText; A completes the text, then closes the dialog and
    /// invokes onDialogEnd.
    /// </summary>
    public class AnimatedDialog : MonoBehaviour
    {
        public AnimatedText animatedText;
        [SerializeField] Animator animator;
        [SerializeField] UnityEvent onDialogEnd;

        private bool open;

        public void OpenDialog()
        {
            open = true;
            animator.SetBool("open", true);
            animatedText.Restart();
        }

        /// <summary>
        /// Without animation the dialog jumps to its closed state.
        /// </summary>
        public void CloseDialog(bool animate)
        {
            open = false;
            if (animate)
                animator.SetBool("open", false);
            else
                animator.Play("Closed", 0, 1);
        }

        void Update()
        {
            if (!open || !Input.GetButtonDown("A"))
                return;
            if (!animatedText.isComplete)
                animatedText.Complete();
            else
            {
                CloseDialog(true);
                onDialogEnd.Invoke();
            }
        }
    }
}
