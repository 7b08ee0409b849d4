/*
 * Tells whether QueriedValue lies within fUncertainty of OriginalValue, bounds included: 5 and 5.5
 * with 0.5 give true.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class General : MonoBehaviour {
    public static bool WithinUncertainty(float OriginalValue, float QueriedValue, float fUncertainty )
    {
        if (OriginalValue + fUncertainty >= QueriedValue && OriginalValue - fUncertainty <= QueriedValue)
            return true;
        else
            return false;
    }
}
