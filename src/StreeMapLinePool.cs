using UnityEngine;

/// <summary>
/// The road pool of the street map, beside StreeMapCirclePool: StreeMapManager keeps it in the
/// Inspector field mRoadPool. The tiles build their roads themselves, so nothing is taken from it.
/// </summary>
public class StreeMapLinePool : MonoBehaviour
{
}
