using UnityEngine;

namespace PlayableStreetcleaner
{
    //The mod's debug settings, kept in the bundle as "debug"
    public class ConfigGrabber : ScriptableObject
    {
        public bool isDebugging;
    }
}
