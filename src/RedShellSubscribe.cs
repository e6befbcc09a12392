/*
 * Once started on a scene object, it polls every tenth of a second until Steam is initialized,
 * then configures the conversion-tracking library with the key and the local Steam user id, and
 * records a conversion.
 */
using System.Collections;
using UnityEngine;

public class RedShellSubscribe : MonoBehaviour
{
  private const string RedShellApiKey = "<REDSHELL_API_KEY>";

  void Start()
  {
    StartCoroutine(RedShellSubscribeCoroutine());
  }

  private IEnumerator RedShellSubscribeCoroutine()
  {
    // await while SteamAPI is initializing :(
    while (!SteamManager.Initialized)
    {
      yield return YieldContainer.Get(0.1f);
    }

    RedShellUnity.RedShell.SetVerboseLogs(true);
    RedShellUnity.RedShell.SetApiKey(RedShellApiKey);
    RedShellUnity.RedShell.SetUserId(Steamworks.SteamUser.GetSteamID().ToString());
    RedShellUnity.RedShell.MarkConversion();
  }
}
