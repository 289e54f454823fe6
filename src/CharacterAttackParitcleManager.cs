/*
 * Called on character attacks to spawn effects and play sounds. The hand, foot, tail and mouth
 * attacks each place a particle from FXManager at a named emitter. The tail and mouth attacks also
 * play a sound through AudioManager, and the penguin, beam and electricity attacks play sounds
 * only. The demon attack creates a new fire object, while the water-dragon attack reuses one
 * whirlpool object.
 */
using UnityEngine;

public class CharacterAttackParitcleManager : MonoBehaviour
{
    public GameObject leftEmmiter;
    public GameObject rightEmmiter;
    public GameObject leftFootEmmiter;
    public GameObject rightFootEmmiter;
    public GameObject tailEmmiter;
    public GameObject mouthEmmiter;
    public AudioClip tailAttackSound;

    public GameObject demonFire;
    public GameObject demonEmmiter;

    public GameObject dragonWhirlpool;

    public void PlayLeftAttack() {        
        // The hand and foot attacks request a particle with true, while the tail and mouth attacks
        // pass false.
        GameObject g = FXManager.Instance.GetAttackParticle(true);
        g.transform.position = leftEmmiter.transform.position;
    }

    public void PlayRightAttack()
    {
        GameObject g = FXManager.Instance.GetAttackParticle(true);
        g.transform.position = rightEmmiter.transform.position;
    }

    public void PlayBothAttack()
    {
        // Two separate particles are requested, one per hand, so both effects play at the same
        // time.
        GameObject g = FXManager.Instance.GetAttackParticle(true);
        g.transform.position = leftEmmiter.transform.position;

        g = FXManager.Instance.GetAttackParticle(true);
        g.transform.position = rightEmmiter.transform.position;
    }

    public void AttackBothFeet()
    {
        GameObject g = FXManager.Instance.GetAttackParticle(true);
        g.transform.position = leftFootEmmiter.transform.position;

        g = FXManager.Instance.GetAttackParticle(true);
        g.transform.position = rightFootEmmiter.transform.position;
    }

    public void AttackLeftFoot() {
        GameObject g = FXManager.Instance.GetAttackParticle(true);
        g.transform.position = leftFootEmmiter.transform.position;
    }

    public void AttackRightFoot() {
        GameObject g = FXManager.Instance.GetAttackParticle(true);
        g.transform.position = rightFootEmmiter.transform.position;
    }

    public void AttackTail() {
        GameObject g = FXManager.Instance.GetAttackParticle(false);
        g.transform.position = tailEmmiter.transform.position;
        // Every sound here is played with the same false flag and a volume argument of 1.
        AudioManager.Instance.PlaySound(tailAttackSound, false, 1f);
    }

    public void PlayPenguinAttack() {
        Debug.Log("penguin attack");
        AudioManager.Instance.PlaySound(AudioManager.Instance.penguinAttackSound, false, 1f);
    }

    public void PlayRaptarBeam()
    {
        AudioManager.Instance.PlaySound(AudioManager.Instance.raptarBeamSound, false, 1f);
    }

    public void PlayElectricityAttack()
    {
        AudioManager.Instance.PlaySound(AudioManager.Instance.electricitySound, false, 1f);
    }

	public void PlayMouthAttack() {
        GameObject g = FXManager.Instance.GetAttackParticle(false);
        g.transform.position = mouthEmmiter.transform.position;

        AudioManager.Instance.PlaySound(AudioManager.Instance.eatSound, false, 1f);
    }

    public void PlayDemonAttack() {
        // A new instance is created on every call, placed at the demon emitter and turned to match
        // the character.
        GameObject g = Instantiate(demonFire);
        g.transform.position = demonEmmiter.transform.position;
        g.transform.rotation = transform.rotation;
    }

    public void PlayWaterDragonAttack() {
        // The same whirlpool object is reused each time. It is activated and moved to the
        // character's position and rotation rather than created anew.
        dragonWhirlpool.SetActive(true);
        dragonWhirlpool.transform.position = transform.position;
        dragonWhirlpool.transform.rotation = transform.rotation;
    }
}
