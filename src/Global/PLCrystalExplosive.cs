/*
 * Turns a crystal into a trap: it explodes when a pawn owned by this client comes within Radius of
 * its offset center, then slowly regrows. Update checks distance every frame and calls Explode,
 * which sets IsExploded so it runs once per cycle. While IsExploded is set, Update raises
 * RespawnPercent, which drives the renderer's color, sinking, wobble and scale, and clears the
 * flag when it reaches 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Pathfinding;
using Steamworks;

public class PLCrystalExplosive : MonoBehaviour
{
    public Vector3 RadiusOffset;
    public float Radius = 1.0f;
    public MeshRenderer Renderer;
    /// <summary>
    /// Fraction of the regrowth gained per second, so the default 0.1 makes the crystal take 10
    /// seconds to reappear.
    /// </summary>
    public float RespawnSpeed = 0.1f;

    private bool IsExploded = false;
    private float RespawnPercent = 0;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (IsExploded == false)
        {
            foreach (PLPawn Pawn in PLGameStatic.Instance.AllPawns)
            {
                if (Pawn != null && Pawn.photonView != null && Pawn.photonView.isMine)
                {
                    // Squared distances avoid a square root; with Radius 1 the trigger fires
                    // within 1 unit of the offset center.
                    if ((this.transform.position + this.RadiusOffset - Pawn.transform.position).sqrMagnitude < this.Radius * this.Radius)
                    {
                        this.Explode();
                    }
                }
            }
        }

        if (this.Renderer != null)
        {
            Color TargetingColor = Color.white;
            if (this.IsExploded == true)
            {
                // Cubing makes the crystal stay dark for most of the regrowth: at RespawnPercent
                // 0.5 brightness is 0.125 * 0.5 = 0.0625.
                TargetingColor = Color.white * this.RespawnPercent * this.RespawnPercent * this.RespawnPercent * 0.5f;
            }

            // Only the RGB channels are compared, and the color stops being set once each is
            // within 0.01 of the target.
            if (Mathf.Abs(TargetingColor.r - Renderer.material.color.r) > 0.01f || Mathf.Abs(TargetingColor.g - Renderer.material.color.g) > 0.01f || Mathf.Abs(TargetingColor.b - Renderer.material.color.b) > 0.01f)
            {
                Renderer.material.color = Color.Lerp(Renderer.material.color, TargetingColor, Mathf.Clamp01(Time.deltaTime * 5));
            }

            if (this.IsExploded == true)
            {
                Renderer.gameObject.transform.localPosition = new Vector3(0, (1-this.RespawnPercent) * -0.5f, 0);
                // A new random angle each frame makes the crystal jitter by up to 36 degrees right
                // after exploding, shrinking to none as it regrows.
                Renderer.gameObject.transform.localRotation = Quaternion.Euler(0, (1-this.RespawnPercent) * UnityEngine.Random.Range(0f, 360f) * UnityEngine.Random.Range(0, 0.1f), 0);
                Renderer.gameObject.transform.localScale = new Vector3(this.RespawnPercent, this.RespawnPercent * this.RespawnPercent * this.RespawnPercent * UnityEngine.Random.Range(0.9f, 1f), this.RespawnPercent);
            }
            else
            {
                Renderer.gameObject.transform.localPosition = Vector3.zero;
                Renderer.gameObject.transform.localRotation = Quaternion.identity;
                Renderer.gameObject.transform.localScale = Vector3.one;
            }
        }

        if (IsExploded == true)
        {
            this.RespawnPercent += Time.deltaTime * this.RespawnSpeed;
            // Once regrowth is complete, the crystal can be triggered again.
            if (this.RespawnPercent >= 1)
            {
                this.RespawnPercent = 0;
                this.IsExploded = false;
            }
        }
    }

    void Explode()
    {
        if (IsExploded == false)
        {
            this.IsExploded = true;
            Instantiate(PLGlobal.Instance.ExplosionPrefab, this.transform.position, this.transform.rotation);

            foreach (PLPawn Pawn in PLGameStatic.Instance.AllPawns)
            {
                if (Pawn != null && Pawn.photonView != null && Pawn.photonView.isMine)
                {
                    // Doubling the squared radius reaches √2 times Radius, so with Radius 1 pawns
                    // within about 1.41 units take damage.
                    if ((this.transform.position + this.RadiusOffset - Pawn.transform.position).sqrMagnitude < this.Radius * this.Radius * 2)
                    {
                        Pawn.TakeDamage(40, true, -1);
                    }
                }
            }
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(this.transform.position + this.RadiusOffset, this.Radius);
    }
}
