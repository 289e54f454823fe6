/*
 * A destructible prop. Attack starts the FallDown coroutine once per life, guarded by falling.
 * FallDown turns off the collider, moves the prop to the destroyed layer and scores player
 * attacks. It then destroys the prop according to destroyType: squashing, spouting, exploding into
 * nearby items, being beamed up, or sinking with a wobble. BlowUp schedules an Attack delayed by
 * distance, which drives chain reactions. Reset restores the captured start transform, collider
 * and layer so the prop can be reused, and GetJson writes its name and local transform.
 */
using System.Collections;
using System.Collections.Generic;
using DalmeZa;
using UnityEngine;

public class PropPiece : MonoBehaviour
{
    /// <summary>
    /// FallDown handles BUILDING in its final else, since it is the only value not tested there by
    /// name.
    /// </summary>
    public enum DestroyType {FLATTEN,BUILDING,EXPLODES,FOUNTAIN,ABDUCT }
    public DestroyType destroyType = DestroyType.FLATTEN;

    public float health = 100;
    public bool collidable = false;
    public float fallDuration = 5.0f;
    /// <summary>
    /// Added to GameData.threatLevel, as score is to GameData.score, only when the attack comes
    /// from the player.
    /// </summary>
    public float threatValue = 0.1f;
    public int score = 100;

    public bool destructable = true;
    /// <summary>
    /// Added to GameData.rampageValue only when an ABDUCT prop is beamed to a target.
    /// </summary>
    public int rampageValue = 50000;

    /// <summary>
    /// Set when FallDown starts and cleared only by Reset, so each prop is destroyed at most once
    /// per life.
    /// </summary>
    bool falling = false;
    Vector3 startPosition;
    Vector3 startScale;

    public BoxCollider boxCollider;

    public AudioClip destroySound;
    public bool IsCow = false;
    /// <summary>
    /// GetJson writes this field, not the GameObject's name, under Name.
    /// </summary>
    public string name;

    // Use this for initialization
    void Start()
    {
        // Captured so Reset can undo the moves and scaling done while falling.
        startPosition = transform.localPosition;
        startScale = transform.localScale;
    }

    public void AttackWithMissile()
    {
        // Passing false means missile hits add no score or threat.
        Attack(false);
    }

    /// <summary>
    /// Returns true only when this call began the destruction, and a prop already falling returns
    /// false. With beamTo given, an ABDUCT prop is carried to that object instead of squashed.
    /// </summary>
    public bool Attack(bool fromPlayer = true, GameObject beamTo = null)
    {
        if (!falling)
        {
            // StartCoroutine runs FallDown up to its first yield at once. Because falling is set
            // before any yield, a second Attack in the same frame already sees it.
            StartCoroutine(FallDown(fromPlayer, beamTo));
            return true;
        }

        return false;
    }

    IEnumerator FallDown(bool fromPlayer, GameObject beamTo)
    {
        if (boxCollider != null)
            boxCollider.enabled = false;
        // The destroyed props layer takes the falling prop out of the layers Reset uses and the
        // masks DestroyNearbyItems queries, so chain reactions cannot find it again.
        gameObject.layer = GameLayers.DESTROYED_PROPS_LAYER;

		if (fromPlayer)
        {
            GameData.score += score;
            GameData.threatLevel += threatValue;
        }
		
		falling = true;

        //regular props
        if (destroyType == DestroyType.FLATTEN)
        {
            //turn on the boom
            AudioManager.Instance.PlaySound(destroySound);

            StartCoroutine(Squish()); //we are RAAAMPAGING
        }
        //the fountain
        else if (destroyType == DestroyType.FOUNTAIN)
        {
            // Deactivating the object stops its coroutines at their next yield. This branch has no
            // yield, so the rest of it still runs.
            gameObject.SetActive(false);
            // The fountain effect is placed only at high quality. Otherwise the prop simply
            // disappears.
            if (SaveData.HighQuality)
            {
                GameObject flare = FXManager.Instance.GetFountain();
                flare.transform.position = transform.position;
            }
        }
        //when the rampager explodes something
        else if (destroyType == DestroyType.EXPLODES)
        {
            //kaboom!
            GameObject explosion = FXManager.Instance.GetBigExplosion();
            explosion.transform.position = transform.position;
            // As with the fountain, the calls after deactivation still run because no yield
            // follows.
            gameObject.SetActive(false);

            //rekt all the props nearby
            DestroyNearbyItems();

            //shake camera
            FXManager.Instance.ShakeCamera();
        }
        else if (destroyType == DestroyType.ABDUCT)
        {
            // Without a beam target, an ABDUCT prop is squashed like a FLATTEN one but without the
            // destroy sound.
            if (beamTo == null)
            {
                StartCoroutine(Squish()); //we are RAAAMPAGING
            }
            else
            {
                GameData.rampageValue += rampageValue;
                StartCoroutine(Abduct(beamTo));
            }
        }
        //if the object is a building, it should just lean...
        else
        {
            // The building sinks by its collider height plus 0.5 over fallDuration seconds. A
            // collider 10 high moves down 10.5 in local space.
            Hashtable h = new Hashtable();
            //calculate the up amount
            h.Add("y", -(gameObject.GetComponent<BoxCollider>().size.y + 0.5f));
            h.Add("time", fallDuration);
            h.Add("isLocal", true);
            iTween.MoveBy(gameObject, h);

            float time = 0;
            // The wobble runs a fixed 5 seconds, independent of fallDuration, and the prop is
            // deactivated when it ends.
            while (time < 5)
            {
                time += Time.deltaTime;
                // Rotates Sin(time * 50) degrees around y each frame, so the turn swings back and
                // forth.
                transform.Rotate(new Vector3(0, Mathf.Sin(time * 50), 0));
                yield return new WaitForEndOfFrame();
            }

            gameObject.SetActive(false);
        }
    }

    IEnumerator Abduct(GameObject beamTo)
    {
        AudioManager.Instance.PlaySound(AudioManager.Instance.cowSound);

        yield return new WaitForEndOfFrame();

        // Parenting to beamTo makes the local target (0, 0, 0) the origin of beamTo. The prop
        // moves there over 4 seconds and follows beamTo if it moves.
        transform.parent = beamTo.transform;
        Hashtable h = new Hashtable();
        h.Add("x", 0);
        h.Add("y", 0);
        h.Add("z", 0);
        h.Add("time", 4.0f);
        h.Add("isLocal", true);
        iTween.MoveTo(gameObject, h);
        // cowScore rises as soon as the move starts, not when it ends.
        GameData.cowScore++;
    }

    IEnumerator Squish()
    {
        //make the object look squished
        float time = 0;
        while (time < 1)
        {
            // time rises five units per second, so the squash takes about 0.2 seconds. The y scale
            // is 1 minus time, not a fraction of startScale.
            time += Time.deltaTime * 5;
            gameObject.transform.localScale = new Vector3(transform.localScale.x, 1 - time, transform.localScale.z);
            yield return new WaitForEndOfFrame();
        }

        // The last loop step can leave y negative, as with 1 - 1.06 = -0.06, so y is set to 0.003
        // here.
        gameObject.transform.localScale = new Vector3(transform.localScale.x, .003f, transform.localScale.z);

    }

    public void BlowUp(Vector3 position)
    {
        //calculate distance
        float distance = (position - transform.position).magnitude;
        //tell the delayed blowup to happen in distance / 100 seconds
        StartCoroutine(BlowUp(position, distance));
    }

    IEnumerator BlowUp(Vector3 position, float distance)
    {
        // A prop 250 units from the blast waits 2.5 seconds, so the blast spreads outward over
        // time.
        yield return new WaitForSeconds(distance / 100);
        // Passing true means chain-reaction props add score and threat as if the player hit them.
        Attack(true);
    }

    void DestroyNearbyItems()
    {
        //rekt all vehicles nearby
        Collider[] hit = Physics.OverlapSphere(transform.position, 60, GameLayers.VehicleCollisionMask);
        for (int i = 0; i < hit.Length; i++)
        {
            Vehicle v = hit[i].gameObject.GetComponent<Vehicle>();
            v.BlowUp(transform.position);
        }

        //rekt all buildings nearby
        hit = Physics.OverlapSphere(transform.position, 60, GameLayers.BuildingCollisionMask);
        for (int i = 0; i < hit.Length; i++)
        {
            // The BuildingPiece is read from the collider's parent, not from the collider's own
            // object.
            BuildingPiece v = hit[i].transform.parent.GetComponent<BuildingPiece>();
            v.BlowUp(transform.position);
        }

        //rekt all the props nearby
        hit = Physics.OverlapSphere(transform.position, 60, GameLayers.PropCollisionMask);
        for (int i = 0; i < hit.Length; i++)
        {
            PropPiece v = hit[i].GetComponent<PropPiece>();
            v.BlowUp(transform.position);
        }
    }

    public void DisableCollider()
    {
        if (boxCollider != null)
            boxCollider.enabled = false;
    }

    public void Reset()
    {
        if (boxCollider != null)
            boxCollider.enabled = true;
        // Reactivates first, undoing the deactivation that most destroy types perform.
        gameObject.SetActive(true);
        falling = false;
        transform.localPosition = startPosition;
        transform.localScale = startScale;
        // The layer has to match the masks above: collidable and destructible props go on the
        // prop layers, and the rest on the non-destructable layer so explosions skip them.
        if (collidable) gameObject.layer = GameLayers.COLLIDABLE_PROP_LAYER;
        else if (destructable) gameObject.layer = GameLayers.PROPS_LAYER;
        else gameObject.layer = GameLayers.NON_DESTRUCTABLE_PROPS_LAYER;
    }

    /// <summary>
    /// Builds one JSON object with a fixed key order from local values. Positions, Euler angles in
    /// degrees and scales are therefore relative to the parent. The result is a string typed as
    /// object.
    /// </summary>
    public object GetJson()
    {
        System.Text.StringBuilder jsonString = new System.Text.StringBuilder();
        jsonString.Append("{");
        JSONParsing.AppendKeyValueJSONPair("Name", name, jsonString);
        jsonString.Append(",");
        JSONParsing.AppendKeyValueJSONPair("X", transform.localPosition.x, jsonString);
        jsonString.Append(",");
        JSONParsing.AppendKeyValueJSONPair("Y", transform.localPosition.y, jsonString);
        jsonString.Append(",");
        JSONParsing.AppendKeyValueJSONPair("Z", transform.localPosition.z, jsonString);
        jsonString.Append(",");
        JSONParsing.AppendKeyValueJSONPair("RX", transform.localEulerAngles.x, jsonString);
        jsonString.Append(",");
        JSONParsing.AppendKeyValueJSONPair("RY", transform.localEulerAngles.y, jsonString);
        jsonString.Append(",");
        JSONParsing.AppendKeyValueJSONPair("RZ", transform.localEulerAngles.z, jsonString);
        jsonString.Append(",");
        JSONParsing.AppendKeyValueJSONPair("SX", transform.localScale.x, jsonString);
        jsonString.Append(",");
        JSONParsing.AppendKeyValueJSONPair("SY", transform.localScale.y, jsonString);
        jsonString.Append(",");
        JSONParsing.AppendKeyValueJSONPair("SZ", transform.localScale.z, jsonString);
        jsonString.Append("}");
        return jsonString.ToString();
    }
}
