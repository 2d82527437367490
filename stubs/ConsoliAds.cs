// Stand-in for the ConsoliAds SDK (not its code): no ad network is here, it only prints which ad was
// asked for.
using System.Runtime.CompilerServices;
using UnityEngine;

public class ConsoliAds
{
    public static ConsoliAds Instance { get; } = new ConsoliAds();

    public void LoadInterstitial(int sceneIndex) => Ask(sceneIndex);
    public void Show(int sceneIndex) => Ask(sceneIndex);
    public void LoadRewarded(int sceneIndex) => Ask(sceneIndex);
    public void ShowRewardedVideo(int sceneIndex) => Ask(sceneIndex);

    static void Ask(int sceneIndex, [CallerMemberName] string call = null) => Debug.Log("ConsoliAds: " + call + "(" + sceneIndex + ")");
}
