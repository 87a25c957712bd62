using UnityEngine;

namespace PlayableStreetcleaner.IdentifierCode
{
    /// <summary>
    /// Identifies a object containing playable streetcleaner code
    /// </summary>
    internal class PlayableStreetcleanerPatchID : MonoBehaviour
    {

    }

    /// <summary>
    /// Identifies a object containing playable streetcleaner player object
    /// </summary>
    internal class PlayerSCID : MonoBehaviour
    {

    }
}
