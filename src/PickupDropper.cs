using UnityEngine;

public class PickupDropper : MonoBehaviour
{
    [SerializeField]
    private PickupDrop[] droppablePickups;

    [System.Serializable]
    public class PickupDrop
    {
        public GameObject pickupObj;
        public float dropChance;
    }

    public void DropPickup()
    {
        // The roll is an integer from 0 to 99 checked against running totals. With chances 10 and
        // 20, rolls 0–9 drop the first, 10–29 the second, and 30 and above drop nothing.
        int randomDrop = Random.Range(0, 100);
        float dropChanceCounter = 0;
        for (int i = 0; i < droppablePickups.Length; i++)
        {
            dropChanceCounter += droppablePickups[i].dropChance;

            if (randomDrop < dropChanceCounter)
            {
                Instantiate(droppablePickups[i].pickupObj, transform.position, 
                    Quaternion.Euler(0, 0, 90));
                break;
            }
        }
    }


}
