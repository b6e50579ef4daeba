/*
 * Pairs a name given at construction with a public UTC timestamp taken when the instance is
 * created.
 */
using System;

namespace SOLLAZO
{
    public class JKLock
    {
        public string LockName = "lockName not set";
        public DateTime lastTimeTheLockWasAccessable = DateTime.UtcNow;
        public JKLock(string lockName)
        {
            LockName = lockName;
        }

        public void JKLockTest()
        {

        }
    }
}
