/*
 * Holds the delegate JKMobile uses to build its platform IJKMobile. Each platform assigns it at
 * startup; reading it while unset logs a warning and returns null.
 */
using System;

namespace SOLLAZO
{
    public static class JKMobileFactory
    {
        private static Func<IJKMobile> _create = null;
        public static Func<IJKMobile> Create
        {
            get
            {
                if (_create == null)
                {
                    JKTools.JKLog("SOLLAZO#200# JKMobileFactory.Create = () => new JKMobileFactoryLoader() must be called on each plattform.");
                }
                return _create;
            }
            set
            {
                _create = value;
            }
        }
    }
}
