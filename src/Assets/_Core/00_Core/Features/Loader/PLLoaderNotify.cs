/*
 * Registers its GameObject with PLLoader.Instance on Awake, then sets IsLoaded once Start has run
 * and a render callback has fired.
 */
using ExitGames.Client.Photon;
using UnityEngine;

public class PLLoaderNotify : MonoBehaviour
{
    public bool IsLoaded;

    private bool HasRendered;

    private bool HasStarted;

    private void Awake()
    {
        PLLoader.Instance.OnNewObjectAwake(base.gameObject);
    }

    private void Start()
    {
        HasStarted = true;
    }

    private void Update()
    {
        IsLoaded = HasRendered && HasStarted;
    }

    private void OnRenderObject()
    {
        HasRendered = true;
    }
}
