namespace GartaNix
{
    // Countdown ticked by hand. JustDone() is true only on the Update where the countdown ends;
    // Reset() starts a new countdown, ForceDone() makes the next Update end it.
    // doneAtStart: the first Update already ends it (the wrapper's checks run at once, then every interval).
    public class Timer
    {
        private readonly float m_duration;
        private float m_remaining;
        private bool m_done;
        private bool m_justDone;

        public Timer(float durationSeconds, bool doneAtStart)
        {
            m_duration = durationSeconds;
            m_remaining = doneAtStart ? 0f : durationSeconds;
        }

        public void Update(float deltaSeconds)
        {
            m_justDone = false;
            if (m_done)
                return;
            m_remaining -= deltaSeconds;
            if (m_remaining <= 0f)
            {
                m_done = true;
                m_justDone = true;
            }
        }

        public bool JustDone()
        {
            return m_justDone;
        }

        public void Reset()
        {
            m_remaining = m_duration;
            m_done = false;
            m_justDone = false;
        }

        public void ForceDone()
        {
            m_remaining = 0f;
            m_done = false;
        }
    }
}
