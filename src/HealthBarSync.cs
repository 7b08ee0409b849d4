/*
 * Network behaviour whose client start hook is empty, so it adds nothing.
 */
using UnityEngine.Networking;

public class HealthBarSync : NetworkBehaviour
{
    public override void OnStartClient()
    {
    }
}
