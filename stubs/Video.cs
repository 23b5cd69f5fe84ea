// Stand-in for the Unity engine's video player, not the engine: it shows nothing, and only keeps
// whether it plays and how far it has played.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Seconds played since the start.
        /// </summary>
        public double time { get; private set; }

        public void Play() => isPlaying = true;

        /// <summary>
        /// Stops and goes back to the start.
        /// </summary>
        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        private void Update()
        {
            if (isPlaying)
            {
                time += Time.deltaTime;
            }
        }
    }
}
