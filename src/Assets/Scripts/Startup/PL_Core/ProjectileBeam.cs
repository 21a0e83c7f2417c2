/*
 * Shows a short-lived beam from a weapon toward a target ship. Update keeps it on the weapon, aims
 * it at the target and destroys it and its sparks after 2 seconds, while LateUpdate raycasts
 * toward the target to place the sparks where it hits and stretch the beam to that point.
 */
using System;
using UnityEngine;

public class PLProjectileBeam : PLMonoBehaviour
{
    private float Lifetime;

    public GameObject WeaponAttach;

    public PLShipInfo Target;

    public GameObject SparksPrefab;

    public GameObject Sparks;

    public GameObject BeamMeshObject;

    protected override void Start()
    {
        base.Start();
        this.Lifetime = 0f;

        // Sparks stay hidden until the first raycast hit.
        this.Sparks = UnityEngine.Object.Instantiate<GameObject>(this.SparksPrefab);
        this.Sparks.SetActive(false);
    }

    private void LateUpdate()
    {
        if (this.Target != null)
        {
            Ray ray = new Ray(this._transform.position, this.Target.ExteriorTransformCached.position - this._transform.position);
            RaycastHit raycastHit = default(RaycastHit);
            // Hits are limited to the layers in mask 4096, within 50000 units.
            if (Physics.Raycast(ray, out raycastHit, 50000f, 4096))
            {
                // Sparks sit 2 units off the surface, facing along its normal.
                this.Sparks.transform.position = raycastHit.point + raycastHit.normal * 2f;
                this.Sparks.transform.rotation = Quaternion.LookRotation(raycastHit.normal);
                this.Sparks.SetActive(true);

                float magnitude = (this._transform.position - raycastHit.point).magnitude;
                // Only the z scale changes, set to the hit distance: a hit 300 units away gives z
                // scale 300.
                this._transform.localScale = new Vector3(this._transform.localScale.x, this._transform.localScale.y, magnitude);
            }
        }
    }

    private void Update()
    {
        this.Lifetime += Time.deltaTime;
        if (this.Lifetime > 2f)
        {
            UnityEngine.Object.Destroy(this.Sparks);
            UnityEngine.Object.Destroy(base.gameObject);
        }
        if (this.WeaponAttach != null)
        {
            this._transform.position = this.WeaponAttach.transform.position;
        }
        if (this.Target != null)
        {
            this._transform.rotation = Quaternion.LookRotation(this.Target.ExteriorTransformCached.position - this._transform.position);
        }
    }
}
