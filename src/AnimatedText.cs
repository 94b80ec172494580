using UnityEngine;
using UnityEngine.UI;

namespace Spectral
{
    /// <summary>
    /// Text revealed letter by letter into its Text component.
    /// </summary>
    public class AnimatedText : MonoBehaviour
    {
        public string text;
        [SerializeField] Text textComponent;
        [SerializeField] float lettersPerSecond = 20;

        private float shownLetters;
        private bool playing;

        public bool isComplete => shownLetters >= text.Length;

        public void Restart()
        {
            shownLetters = 0;
            playing = true;
            Show();
        }

        public void Complete()
        {
            shownLetters = text.Length;
            Show();
        }

        void Update()
        {
            if (!playing || isComplete)
                return;
            shownLetters = Mathf.Min(text.Length, shownLetters + lettersPerSecond * Time.deltaTime);
            Show();
        }

        void Show()
        {
            textComponent.text = text.Substring(0, (int)shownLetters);
        }
    }
}
