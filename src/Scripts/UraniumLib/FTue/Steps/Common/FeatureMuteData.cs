/*
 * Inspector list of features muted during one tutorial step. Add creates the list when it is null
 * and ignores a feature already present.
 */
using UnityEngine;
using System.Collections.Generic;
public class FeatureMuteData : MonoBehaviour
{
    [Tooltip("Features for muting them during one Tutorial-Step")]
    public List<FeatureType> Features;

    public void Add(FeatureType feature)
    {
        if (Features == null)
        {
            Features = new List<FeatureType>();
        }
        if (Features.Contains(feature))
        {
            return;
        }
        Features.Add(feature);
    }
}
