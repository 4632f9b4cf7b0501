/*
 * Keeps delayed actions in one list and counts each one down by the time passed to Update. Jobs
 * that reach zero or below are taken out during the scan and then run in the order they were
 * added.
 */
using System;
using System.Collections.Generic;

namespace GartaNix
{
    // Runs jobs after a delay; ticked by LoopWrapper.Update. Jobs may add jobs (they run on a later tick).
    public static class JobScheduler
    {
        private class Job
        {
            public Action action;
            public float remaining;
        }

        private static readonly List<Job> s_jobs = new List<Job>();

        public static void AddJobs(Action job, float delaySeconds)
        {
            s_jobs.Add(new Job { action = job, remaining = delaySeconds });
        }

        public static void Update(float deltaSeconds)
        {
            List<Job> due = null;
            for (int i = 0; i < s_jobs.Count; i++)
            {
                Job job = s_jobs[i];
                job.remaining -= deltaSeconds;
                // A zero delay is due on the first Update. For example, a 0.5 s job with 0.3 s
                // steps has 0.2 s left after the first Update and runs on the second.
                if (job.remaining <= 0f)
                {
                    if (due == null)
                        due = new List<Job>();
                    due.Add(job);
                    // i-- keeps the index on the job that moved into the removed slot, so no job
                    // is skipped.
                    s_jobs.RemoveAt(i--);
                }
            }
            if (due == null)
                return;
            foreach (Job job in due)
                job.action();
        }
    }
}
