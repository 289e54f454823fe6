/*
 * Sets up a character model shown in a selection menu. SetInfo copies availability, rotation and
 * build flags from a PlayerController. SetUp runs on enable and from ResetShader: it adds a box
 * collider once, tags the object, and plays a Walking or Shop animation depending on whether
 * SaveData reports purchaseId as unlocked. UpdateRotation turns the model toward a camera, and
 * SetSelected and SetNewSelected resize and move it, sharing the currentlySelected flag and the
 * collider that SetUp creates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class CharacterSelecter : MonoBehaviour
{
    public int id;
    public string purchaseId;
    public Material characterMaterial;

    public Vector3 rotationOffset;

    //Characters can have date ranges on when they are available
    public bool timeLimited;
    public Vector2 startDate;
    public int durationDays;

    //Characters can also not be able to be in different builds
    public bool webGLDistro;
    public bool webGLOurs;

    void OnEnable()
    {
        SetUp();
    }

    bool currentlySelected = false;
    BoxCollider box;

    public string characterName;
    public string rarityStr;
    public PlayerController.Rarity rarity;

    public string[] characterSelectLines;

    //Propogate characters PlayerController info from shop
    public void SetInfo(PlayerController pc)
    {
        purchaseId = pc.unlockReferenceName;
        timeLimited = pc.timeLimited;
        durationDays = pc.durationDays;
        startDate = pc.startDate;
        rotationOffset = pc.characterSelectRotation;
        webGLDistro = pc.inWebGLDISTRIBUTABLE;
        webGLOurs = pc.inWebGLOURS;
        // Starts at 0.6, the same size both selection methods restore on deselection.
        transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
    }

    public void ResetShader()
    {
        SetUp();
    }

    public void SetUp()
    {
        if (box == null)
        {
            // The collider is created only once, so repeated SetUp calls reuse it; SetSelected and
            // SetNewSelected use it and so expect SetUp to have run first.
            box = gameObject.AddComponent<BoxCollider>();
            box.size = new Vector3(3f, 4f, 3f);
            box.center = new Vector3(0f, 0.2f, 0f);
        }

        gameObject.tag = "MenuCharacter";
        if (characterMaterial != null)
        {
            if (SaveData.CharacterUnlocked(purchaseId))
            {
                characterMaterial.shader = Shader.Find("Legacy Shaders/Diffuse");
                characterMaterial.color = Color.white;
                // The coroutine is started only while the object is active in the hierarchy,
                // because Unity refuses to start coroutines on inactive objects.
                if(gameObject.activeInHierarchy)
                    StartCoroutine(PlayAnim("Walking"));
            }
            else
            {
                if (id != 12)
                    characterMaterial.shader = Shader.Find("Legacy Shaders/Diffuse");
                else
                    characterMaterial.shader = Shader.Find("Legacy Shaders/Diffuse");

                if (gameObject.activeInHierarchy)
                    StartCoroutine(PlayAnim("Shop"));
            }
            // Rotate is relative, so each SetUp call with a material adds another -2, 10 degree
            // turn on top of the current rotation.
            transform.Rotate(-2f, 10f, 0f);
        }
    }

    /// <summary>
    /// Waits until the end of the frame, then plays the named state on every active Animator on
    /// this object and its children.
    /// </summary>
    IEnumerator PlayAnim(string animation){
        yield return new WaitForEndOfFrame();
        Animator[] anims = GetComponentsInChildren<Animator>();
        for (int i = 0; i < anims.Length; i++)
        {
            anims[i].Play(animation);
        }
    }

    public void UpdateRotation(GameObject camera)
    {
        transform.LookAt(camera.transform.position);
        // LookAt aims local +Z at the camera; the 180 degree yaw and the per-character offset are
        // then applied in local axes.
        transform.Rotate(rotationOffset.x, 180f + rotationOffset.y, rotationOffset.z);
    }

    public void SetSelected(bool selected)
    {
        // Selecting is applied only when changing from unselected, but deselecting runs on every
        // call. Selected means collider off, scale 0.8, z -0.5; unselected means collider on,
        // scale 0.6, z 1.
        if (selected && !currentlySelected)
        {
            box.enabled = false;
            currentlySelected = true;
            transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -0.5f);
        }
        else if(!selected)
        {
            box.enabled = true;
            currentlySelected = false;
            transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 1f);
        }
    }

    public void SetNewSelected(bool selected)
    {
        // Both branches check currentlySelected so the 0.25 height shifts stay paired: y 2 becomes
        // 2.25 on select and returns to 2 on deselect. Selecting here leaves the collider enabled.
        if(selected && !currentlySelected)
        {
            currentlySelected = true;
            transform.localScale = new Vector3(1, 1, 1);
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 0.25f, 1f);
        }
        else if(!selected && currentlySelected)
        {
            currentlySelected = false;
            box.enabled = true;
            transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 0.25f, 1f);
        }
    }
}
