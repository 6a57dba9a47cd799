/*
 * Tuning values set in the Inspector: cost per run, seconds to restore one point, the energy cap,
 * points per ad, and the ad limit as a window in minutes and a count.
 */
using Photon.LiteLobby;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameEnergySettings : MonoBehaviour
{
    [SerializeField]
    public int runCost;
    [SerializeField]
    public int restoreEnergyTime;
    [SerializeField]
    public int maxEnergy;
    [SerializeField]
    public int restoryEnergyPerAdShow;
    [SerializeField]
    public int refreshWatchAdsTimeInMin;
    [SerializeField]
    public int adsAmountPerPeriod;
}
