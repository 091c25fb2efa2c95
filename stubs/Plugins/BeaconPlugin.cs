// Stand-in for the beacon scanning plug-in: there are no beacons here, so the count stays 0.
using UnityEngine;

public class BeaconPlugin : MonoBehaviour
{
	bool scanning;

	public int BeaconCount { get { return 0; } }
	public bool Init() { return false; }
	public void StartBeacon() { scanning = true; }
	public void Dispose() { scanning = false; }
}
