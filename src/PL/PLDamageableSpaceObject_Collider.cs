/*
 * Relays collisions on a child collider to the PLDamageableSpaceObject that owns it. If no owner
 * is assigned, Awake finds one among the parents, and GetRelevantCollider on that object looks for
 * colliders carrying this marker.
 */
using UnityEngine;

public class PLDamageableSpaceObject_Collider : MonoBehaviour
{
	private void Awake()
	{
		if (this.MyDSO == null)
		{
			this.MyDSO = base.GetComponentInParent<PLDamageableSpaceObject>();
		}
	}

	public PLDamageableSpaceObject GetDSO()
	{
		return this.MyDSO;
	}

	public void OnCollisionEnter(Collision collision)
	{
		if (collision.collider.transform.CompareTag("Projectile"))
		{
			PLProjectile component = collision.collider.gameObject.GetComponent<PLProjectile>();
			// Ignores projectiles younger than 0.02 s and projectiles fired by the object's own
			// ship.
			if (component != null && component.GetLifeTime() > 0.02f && (this.MyDSO.Ship == null || component.OwnerShipID != this.MyDSO.Ship.ShipID))
			{
				component.Explode(this.MyDSO, collision.contacts[0].point, collision.contacts[0].normal);
				return;
			}
		}
		else if (collision.relativeVelocity.magnitude > 3f && this.MyDSO != null && PhotonNetwork.isMasterClient && !(collision.collider.GetComponentInParent<PLShipInfoBase>() == this.MyDSO.Ship))
		{
			// Uses the same speed-to-damage formula as PLDamageableSpaceObject, but skips
			// collisions with the object's own ship.
			float damage = Mathf.Clamp((collision.relativeVelocity.magnitude - 20f) * 20f, 1f, 500f);
			this.MyDSO.TakeDamage_Location(damage, collision.contacts[0].point, collision.contacts[0].normal);
		}
	}

	public PLDamageableSpaceObject MyDSO;
}
