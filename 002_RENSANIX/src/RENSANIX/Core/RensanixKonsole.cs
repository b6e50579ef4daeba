/*
 * A single shared instance keeps timestamped log lines in memory and also forwards each message,
 * prefixed, to SOLLAZO.JKTools.JKLog. Logging, clearing and building the text dump all lock the
 * same object. Aktiviert multiplies successive input values together and restarts the product
 * after a pause of more than two seconds.
 */
using System.Collections.Generic;
using System;
using System.Net.Http;
using Newtonsoft.Json;

namespace RENSANIX.Core
{
    public class RensanixKonsole
    {
        public int LogIndex;
        private static readonly Lazy<RensanixKonsole> instance = new Lazy<RensanixKonsole>(() => { return new RensanixKonsole(); });
        public static RensanixKonsole Instance
        {
            // If creating the instance throws, the getter swallows the exception and returns null.
            get { try { return instance.Value; } catch (Exception) { } return null; }
        }
        private RensanixKonsole()
        {

        }
         private object RensanixKonsolenLock = new object();
        List<string> _rensanixLogMessages;
        public List<string> RensanixLogMessages
        {
            get
            {
                // The list is created on first read, so this getter never returns null.
                if (_rensanixLogMessages == null)
                {
                    lock (RensanixKonsolenLock)
                    {
                        _rensanixLogMessages = new List<string>();
                    }
                }
                return _rensanixLogMessages;
            }
            private set
            {
                if (value != _rensanixLogMessages)
                {
                    lock (RensanixKonsolenLock)
                    {
                        _rensanixLogMessages = value;
                    }
                }
            }
        }
        public void RensanixLogMessagesLoeschen()
        {
            lock (RensanixKonsolenLock)
            {
                // This assigns a new list instead of clearing the old one, so a list a caller
                // obtained earlier keeps its old entries.
                RensanixLogMessages = new List<string>();
            }
        }
        public void Log(string message)
        {
            SOLLAZO.JKTools.JKLog("RensanixKonsole: " + message);
            var jetzt = DateTime.Now;
            // Milliseconds are padded to three digits, so 7 ms gives ".007" after the
            // culture-formatted date and time.
            string newLogEntry = jetzt.ToString() + "." + jetzt.Millisecond.ToString("000") + " " + message;
            lock (RensanixKonsolenLock)
            {
                RensanixLogMessages.Add(newLogEntry);
            }

        }
        public string KonsolenLogToString(string zeilenTrennzeichen)
        {
            if (RensanixLogMessages == null)
                return "";
            // The text always starts with two separators, so an empty log yields just those two.
            string sRet = zeilenTrennzeichen + zeilenTrennzeichen;
            lock (RensanixKonsolenLock)
            {
                foreach (var s in RensanixLogMessages)
                {
                    sRet += s + zeilenTrennzeichen;
                }
            }
            return sRet;
        }
        /// <summary>
        /// Prüft ob mehrere Clicks schnell hintereinander stattfanden
        /// </summary>
        /// <param name="wertigkeit">Multipliziert die AktivierungsMultiplikationsWert</param>
        /// <returns>True wenn das Produkt der Wertigkeiten 3*3*3*3*3*3*7*7*7 ergibt</returns>
        public bool Aktiviert(int wertigkeit)
        {
            // More than two seconds since the previous call resets the product to 1 before this
            // value is applied.
            if(DateTime.Now > ZeitpunktDerLetztenEingabe.AddSeconds(2))
            {
                SOLLAZO.JKTools.JKLog("Reset");
                AktivierungsMultiplikationsWert = 1;
            }
            ZeitpunktDerLetztenEingabe = DateTime.Now;

            AktivierungsMultiplikationsWert *= wertigkeit;
            SOLLAZO.JKTools.JKLog("AktivierungsMultiplikationsWert " + AktivierungsMultiplikationsWert.ToString());
            // The target is 729 × 343 = 250047: six calls with 3 and three with 7, in any order,
            // each within two seconds of the last. A 0 keeps the product at 0 until the next
            // reset.
            if (AktivierungsMultiplikationsWert==3*3*3*3*3*3*7*7*7)
                return true;
            return false;
        }
        private int AktivierungsMultiplikationsWert=1;
        DateTime ZeitpunktDerLetztenEingabe = DateTime.Now;
    }
}
