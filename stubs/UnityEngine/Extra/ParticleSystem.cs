// Stand-in for Unity's ParticleSystem (no particles here): Play/Stop/Pause/Clear track a simulated
// clock (scaled time x playbackSpeed) so isPlaying and IsAlive end when duration + startLifetime pass.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // Unity's defaults, except loop: off, so stand-in effects finish on their own.
        public float duration { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public bool loop { get; set; }

        bool playing, paused, played;
        float speed = 1f, simulated, lastClock, stoppedAt;

        public float playbackSpeed { get { return speed; } set { Advance(); speed = value; } }
        /// <summary>
        /// On a looping system Unity's time wraps back to zero at each pass of duration; here it
        /// keeps rising with the simulated clock.
        /// </summary>
        public float time { get { Advance(); return simulated; } }
        public bool isPlaying { get { return playing && !paused && IsAliveSelf(); } }

        void Advance()
        {
            float now = Time.time;
            if (played && !paused) simulated += (now - lastClock) * speed;
            lastClock = now;
        }

        bool IsAliveSelf()
        {
            Advance();
            if (!played) return false;
            float emitEnd = playing ? (loop ? float.PositiveInfinity : duration) : Mathf.Min(stoppedAt, loop ? float.PositiveInfinity : duration);
            return simulated < emitEnd + startLifetime;
        }

        ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                p.Advance();
                if (!p.paused && !p.IsAliveSelf()) p.simulated = 0f;
                p.playing = p.played = true; p.paused = false;
            }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                p.Advance();
                if (p.playing) p.stoppedAt = p.simulated;
                p.playing = false; p.paused = false;
            }
        }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren)) { p.Advance(); if (p.played) p.paused = true; }
        }
        // Removes the live particles; a playing system keeps emitting.
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren)) { p.Advance(); if (!p.playing) p.played = false; }
        }
        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem p in Systems(withChildren)) if (p.IsAliveSelf()) return true;
            return false;
        }
    }
}
