/*
 * Teleports a player-tagged collider that has a Player component to the target object's transform,
 * passing along the configured target name. The trigger and collision paths share one check, and
 * the editor draws a green line and sphere toward the target.
 */
using UnityEngine;

[RequireComponent (typeof(SphereCollider))]
public class Teleporter : MonoBehaviour
{
    [SerializeField] private GameObject teleporterTarget;
    [SerializeField] private string teleporterTargetName;

    private void OnCollisionEnter(Collision collision)
    {
        this.handleCollision(collision.collider);   
    }

    private void OnTriggerEnter(Collider other)
    {
        this.handleCollision(other);
    }

    private void handleCollision(Collider other)
    {
        if (other.tag == "Player")
        {
            Player player = other.GetComponent<Player>();
            if (player != null)
            {
                // teleporterTarget has to be assigned, since its transform is read here; the
                // target name is passed through unchanged.
                player.TeleportTo(this.teleporterTarget.transform, this.teleporterTargetName);
            }
        }
    }

    private void OnDrawGizmos()
    {
        if (this.teleporterTarget != null)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(this.transform.position, this.teleporterTarget.transform.position);
            Gizmos.DrawWireSphere(this.teleporterTarget.transform.position, 0.25f);
        }
    }
}
