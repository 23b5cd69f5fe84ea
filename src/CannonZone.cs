/*
 * A trigger that loads the assigned spider into the cannon. When that spider's own collider
 * enters, its SpiderController, CharacterController and any Rigidbody physics are switched off.
 * The spider is then parented to cannonPlayer at a fixed local offset, and the CannonController is
 * handed the spider and told to start shooting.
 */
using UnityEngine;

public class CannonZone : MonoBehaviour
{
    [Header("Cannon Zone Settings")]
    [Tooltip("Reference to the CannonPlayer GameObject that the spider should move into")]
    public GameObject cannonPlayer;

    [Tooltip("Reference to the GameObject with CannonController component")]
    public GameObject cannonController;

    [Tooltip("Reference to the Spider GameObject")]
    public GameObject spider;

    [Tooltip("Position offset for the spider inside the cannon player")]
    public Vector3 spiderPositionOffset = new Vector3(-0.07f, 0.67f, 0.64f);

    /// <summary>
    /// Set true on each entry of the spider; nothing in this class sets it back to false.
    /// </summary>
    public bool isSpiderIn;

    /// <summary>
    /// Matches by GameObject, so only a collider on the spider object itself counts and a collider
    /// on a child does not.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        // Check if the entering object is the assigned spider
        if (spider != null && other.gameObject == spider)
        {
            // Move the character to the cannon player
            EnterCannonZone(other.gameObject);
            isSpiderIn = true;
        }
    }

    private void EnterCannonZone(GameObject spider)
    {
        // All references are checked before the spider is touched, so a missing one leaves the
        // spider fully active.
        if (cannonPlayer == null)
        {
            Debug.LogError("CannonZone: CannonPlayer reference is not set!");
            return;
        }

        if (cannonController == null)
        {
            Debug.LogError("CannonZone: CannonController reference is not set!");
            return;
        }

        // Get the CannonController component
        CannonController cannon = cannonController.GetComponent<CannonController>();
        if (cannon == null)
        {
            Debug.LogError("CannonZone: CannonController component not found on the assigned GameObject!");
            return;
        }

        // Disable spider physics and controls
        SpiderController spiderController = spider.GetComponent<SpiderController>();
        if (spiderController != null)
        {
            spiderController.enabled = false;
            // Particles reads this flag to suppress its airborne effect while the spider sits in
            // the cannon.
            spiderController.isSpiderIn = true;
        }

        // Disable spider's CharacterController
        CharacterController spiderCC = spider.GetComponent<CharacterController>();
        if (spiderCC != null)
        {
            // LaunchSpider switches this back on when firing.
            spiderCC.enabled = false;
        }

        // Disable spider's Rigidbody if it has one
        Rigidbody spiderRB = spider.GetComponent<Rigidbody>();
        if (spiderRB != null)
        {
            spiderRB.isKinematic = true;
        }

        // Move spider to cannon player position
        spider.transform.SetParent(cannonPlayer.transform);
        spider.transform.localPosition = spiderPositionOffset;
        spider.transform.localRotation = Quaternion.identity;
        
        Debug.Log($"Spider positioned at local position: {spider.transform.localPosition} (offset was: {spiderPositionOffset})");

        // Tell cannon about spider inside
        cannon.SetSpiderInside(spider);
        
        // Start the cannon shooting mechanism
        cannon.StartShooting();
        
        Debug.Log("Spider entered cannon zone and cannon started shooting!");
    }
}
