/*
 * Base for triggered objects; both hooks do nothing unless a subclass overrides them.
 */
using UnityEngine;

public class Interactable : MonoBehaviour
{
    public virtual void Interact()
    {
    }
    
    public virtual void InteractAlternate()
    {
    }
}
