/*
 * Trigger zone that scores deliveries. A player entering with an item in hand gains the item's
 * Value if the receiver accepts its ID, or loses that much otherwise. The player then drops the
 * item and it is destroyed.
 */
using Actors;
using UnityEngine;

namespace Game
{
    public class EndZone : MonoBehaviour
    {
        public Receiver Receiver;

        void OnTriggerEnter2D(Collider2D collision)
        {
            Player PlayerDetected = collision.transform.GetComponent<Player>();
            if (PlayerDetected != null)
            {
                if (PlayerDetected.hasAnObjectInHands)
                {
                    ObjectBase ObjectIn = PlayerDetected.ObjectInHand;
                    Debug.Log(ObjectIn.ID);
                    if (Receiver.ValidateObject(ObjectIn))
                    {
                        //Points for player
                        PlayerDetected.AddScore(ObjectIn.Value);

                    }
                    else
                    {
                        //Penalty for player
                        PlayerDetected.AddScore(-ObjectIn.Value);
                    }
                    // Dropping first releases the joint and the player's reference before the item
                    // and its spawner slot go away.
                    PlayerDetected.DropObject();
                    ObjectIn.Destroy();
                }
            }
        }
    }
}
