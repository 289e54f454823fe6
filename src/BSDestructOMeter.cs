/*
 * Each Smacked event sets a UI image's fill from the Smack's destructionAmount, mapping 0–100 onto
 * fillAmount 0–1.
 */
using UnityEngine;
using UnityEngine.UI;

public class BSDestructOMeter : MonoBehaviour
{
    [SerializeField] Smack smack;
    [SerializeField] Image fill;

    private void Start()
    {
        smack.Smacked += IncreaseFill;
    }

    private void Update()
    {
    }

    private void IncreaseFill(int damageSteps)
    {
        // The event's step count is ignored. For example, a destructionAmount of 45 gives a fill
        // of 0.45.
        float amount = smack.destructionAmount / 100f;
        fill.fillAmount = amount;
    }
}
