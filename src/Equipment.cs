/*
 * A gear item for the hand or head slot, with the text and picture shown for it. Equipping is
 * passed to the player only once the item is unlocked, and Unlock tells GameScreen before it
 * clears isLocked.
 */
using UnityEngine;

public class Equipment : MonoBehaviour {

    public enum EquipmentType { Hand, Head };

    public string name;
    public string description;
    public Sprite picture;
    public EquipmentType type;
    public bool isLocked = true;


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Equip()
    {
        if (!isLocked)
        {
            GameManager.instance.player.EquipGear(this);
        }
    }

    public bool IsHand()
    {
        if (type == EquipmentType.Hand)
        {
            return true;
        }

        return false;
    }

    public bool IsHead()
    {
        if (type == EquipmentType.Head)
        {
            return true;
        }

        return false;
    }

    public void Unlock()
    {
        GameScreen.instance.EquipmentUnlocked(this);
        isLocked = false;
    }
}
