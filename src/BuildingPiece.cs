/*
 * A destructible building segment. Attack subtracts damage and, once health reaches zero or a
 * rampage is active, starts FallDown. FallDown disables the collider holder, takes
 * falling-particle and rubble objects from FXManager, updates the shared GameData score, rampage
 * and threat values, then sinks and wobbles the piece before deactivating it. Reset restores the
 * standing state recorded in Start. GetJson and the size getters describe the piece's local
 * placement and scaled collider extents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using REUtility;
using UnityEngine;

public class BuildingPiece : MonoBehaviour
{

    public float health = 100;
    public float fallDuration = 5;
    public float threatValue = 0.1f;
    public int score = 100;

    private float startHealth;
    public GameObject boxColliderHolder;
    public BoxCollider boxCollider;
    public Coin coin;
    public RampageJuice juice;
    public GameObject rubble;

    public bool instantSmash;
    public string name;
    private bool falling;
    private Vector3 startPosition;

    public void AddCoin()
    {
        coin = null;
        juice = null;

        // There is a 1-in-20 chance of a pickup. Within that, 90% are coins and the rest are
        // juice, so overall 4.5% of pieces get a coin and 0.5% get juice.
        if (UnityEngine.Random.Range(0, 20) == 0)
        {


            if (UnityEngine.Random.Range(0, 100) < 90)
            {
                coin = FXManager.Instance.GetMoney();
                // The pickup floats 5 units above the top of the collider. It is parented to the
                // piece so it moves with the piece until the piece falls.
                coin.transform.position = transform.position + new Vector3(0, boxCollider.size.y * transform.localScale.y + 5, 0);
                coin.transform.parent = transform;
            }
            else
            {
                juice = FXManager.Instance.GetJuice();
                juice.transform.position = transform.position + new Vector3(0, boxCollider.size.y * transform.localScale.y + 5, 0);
                juice.transform.parent = transform;
            }
        }
    }

    private void Start()
    {
        startHealth = health;
        startPosition = transform.localPosition;
    }


    public void AttackWithMissile()
    {
        // Passing the whole remaining health drops health to 0, which forces a fall. fromPlayer is
        // false, so a missile kill gives no score, rampage or threat.
        Attack(health, false, false);
    }

    public void BlowUp(Vector3 position)
    {
        float dist = (position - transform.position).magnitude;
        StartCoroutine(BlowUp(position, dist));
    }

    private IEnumerator BlowUp(Vector3 position, float distance)
    {
        // The delay grows with distance from the blast, so a piece 250 units away falls after 2.5
        // s and the explosion spreads outward.
        yield return new WaitForSeconds(distance / 100);
        Attack(health, true, true);
    }



    /// <summary>
    /// Returns true only when this hit starts a fall. Pieces that are already falling ignore damage
    /// and return false. During a rampage any hit topples the piece, whatever its health.
    /// </summary>
    public bool Attack(float damage, bool fromPlayer = true, bool fromExplosion = false)
    {
        if (!falling)
        {

            health -= damage;

            if (health <= 0 || GameData.inRampage)
            {
                StartCoroutine(FallDown(fromPlayer, fromExplosion));
                return true;
            }

        }
        return false;
    }

    private IEnumerator FallDown(bool fromPlayer, bool fromExplosion)
    {
        // Turning the collider holder off at once stops further hits from registering while the
        // piece sinks.
        boxColliderHolder.SetActive(false);
        FallingBuildingParticle fbp = FXManager.Instance.GetFallingBuildingParticles();
        fbp.SetBuilding(this, fallDuration);

        Vector3 pos = transform.position + boxCollider.center;
        // The rubble sits at ground level beneath the collider centre, scaled to a tenth of the
        // collider size.
        pos.y = 0f;
        rubble = FXManager.Instance.GetRubble();
        rubble.transform.position = pos;
        rubble.transform.localScale = boxCollider.size / 10;
        rubble.transform.rotation = transform.rotation;

        if (fromPlayer)
        {
            GameData.score += score;

            // Rampage value builds only outside a rampage, so kills made during one don't extend
            // it.
            if (!GameData.inRampage)
                GameData.rampageValue += score;

            // Explosion chains score points, but only direct player hits raise threat and mark a
            // building as destroyed.
            if (!fromExplosion)
            {
                GameData.threatLevel += threatValue;
                GameData.destroyedBuilding = true;
            }
        }

        falling = true;
        Hashtable ht = new Hashtable();
        // The piece sinks by its scaled height plus 0.5, over fallDuration seconds. The coin is
        // unparented and given the same move so it drops alongside.
        ht.Add("y", -(boxCollider.size.y * transform.localScale.y + 0.5f));
        ht.Add("time", fallDuration);
        ht.Add("isLocal", true);

        iTween.MoveBy(gameObject, ht);

        if (coin != null)
        {
            coin.transform.parent = null;
            iTween.MoveBy(coin.gameObject, ht);
        }
        gameObject.layer = GameLayers.DESTROYED_LAYER;

        float time = 0.0f;

        // The wobble always lasts 5 s regardless of fallDuration. After that the object is
        // deactivated.
        while (time < 5)
        {
            time += Time.deltaTime;
            transform.Rotate(new Vector3(0, Mathf.Sin(time * 50) * 3, 0));
            yield return new WaitForEndOfFrame();
        }
        gameObject.SetActive(false);
    }


    /// <summary>
    /// Sets the piece back to its standing state, off the destroyed layer set while falling.
    /// </summary>
    public void Reset()
    {
        boxColliderHolder.SetActive(true);
        // This restores the health and local position captured in Start, so Start must have run
        // first.
        gameObject.layer = GameLayers.BUILDING_LAYER;
        gameObject.SetActive(true);
        falling = false;
        transform.localPosition = startPosition;
        health = startHealth;
    }

    public void EnableCollider()
    {
        boxColliderHolder.SetActive(true);
    }

    public void DisableCollider()
    {
        boxColliderHolder.SetActive(false);
    }

    public object GetJson()
    {
        // Builds a flat JSON object holding the name and the local position, Euler rotation and
        // scale.
        StringBuilder sb = new StringBuilder();
        sb.Append("{");
        JSONParsing.AppendKeyValueJSONPair("Name", name, sb);
        sb.Append(",");
        JSONParsing.AppendKeyValueJSONPair("X", transform.localPosition.x, sb);
        sb.Append(",");
        JSONParsing.AppendKeyValueJSONPair("Y", transform.localPosition.y, sb);
        sb.Append(",");
        JSONParsing.AppendKeyValueJSONPair("Z", transform.localPosition.z, sb);
        sb.Append(",");
        JSONParsing.AppendKeyValueJSONPair("RX", transform.localEulerAngles.x, sb);
        sb.Append(",");
        JSONParsing.AppendKeyValueJSONPair("RY", transform.localEulerAngles.y, sb);
        sb.Append(",");
        JSONParsing.AppendKeyValueJSONPair("RZ", transform.localEulerAngles.z, sb);
        sb.Append(",");
        JSONParsing.AppendKeyValueJSONPair("SX", transform.localScale.x, sb);
        sb.Append(",");
        JSONParsing.AppendKeyValueJSONPair("SY", transform.localScale.y, sb);
        sb.Append(",");
        JSONParsing.AppendKeyValueJSONPair("SZ", transform.localScale.z, sb);

        sb.Append("}");
        return sb.ToString();
    }

    public float GetWidth()
    {
        // These sizes are collider size times the piece's own local scale; parent scale is not
        // included.
        return boxCollider.size.x * transform.localScale.x;
    }

    public float GetDepth()
    {
        return boxCollider.size.z * transform.localScale.z;
    }

    public float GetHeight()
    {
        return boxCollider.size.y * transform.localScale.y;
    }
}
