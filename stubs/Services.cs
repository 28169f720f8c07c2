// Stand-ins for the outside services: the analytics SDK (Flurry and LANRIDORFlurry, namespace
// Analytics) and the ad service (GBNHZshow). Each logs what it is asked and keeps it in a list;
// nothing is sent and no ad is shown.
using System.Collections.Generic;
using UnityEngine;

namespace Analytics {

    public class EventLog {
        public List<string> events = new List<string> ();

        protected void Log (string entry) {
            events.Add (entry);
            Debug.Log (GetType ().Name + ": " + entry);
        }
    }

    public class Flurry : EventLog {
        public static Flurry Instance { get; } = new Flurry ();

        public void BeginLogEvent (string eventName) {
            Log ("Begin " + eventName);
        }

        public void EndLogEvent (string eventName) {
            Log ("End " + eventName);
        }
    }

    public class LANRIDORFlurry : EventLog {
        public static LANRIDORFlurry Instance { get; } = new LANRIDORFlurry ();

        public void pSetEventKeyVal (string key, string value) {
            Log (key + ": " + value);
        }

        public void pSetEventStr (string eventName) {
            Log (eventName);
        }
    }
}

public class GBNHZshow : Analytics.EventLog {
    public static GBNHZshow Instance { get; } = new GBNHZshow ();

    public void Show (string placement) {
        Log ("ad " + placement);
    }
}
