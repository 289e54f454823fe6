/*
 * Places two particle systems along the sides of a building piece and follows that piece while it
 * falls. The caller drives it: SetBuilding first, then MyUpdate each frame until IsFinished.
 */
using UnityEngine;

public class FallingBuildingParticle : MonoBehaviour
{

    public ParticleSystem particle1;
    public ParticleSystem particle2;

    float aliveTime = 0f;

    BuildingPiece buildingPiece;

    public void SetBuilding(BuildingPiece buildingPiece, float fallDuration)
    {
        this.buildingPiece = buildingPiece;

        iTween[] itweens = GetComponents<iTween>();
        if (itweens != null)
        {
            foreach (iTween itween in itweens)
            {
                Destroy(itween);
            }
        }
        // The effect ends at 80% of the fall, so a 2 s fall gives 1.6 s.
        aliveTime = fallDuration * .8f;

        transform.position = buildingPiece.transform.position;

        // Depth and width are divided by 10 to set each system's z scale, so a depth of 20 gives a
        // z scale of 2.
        particle1.transform.localScale = new Vector3(1f, 1f, buildingPiece.GetDepth() / 10f);
        particle2.transform.localScale = new Vector3(1f, 1f, buildingPiece.GetWidth() / 10f);
        particle1.transform.localPosition = new Vector3(buildingPiece.GetDepth() / 2f, buildingPiece.GetHeight() - 1, 0);
        particle2.transform.localPosition = new Vector3(0, buildingPiece.GetHeight() - 1, -buildingPiece.GetWidth() / 2f);
    }

    public void MyUpdate()
    {
        aliveTime -= Time.deltaTime;

        transform.position = buildingPiece.transform.position;
    }

    public bool IsFinished()
    {
        return aliveTime < 0;
    }
}
