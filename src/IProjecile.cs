/// <summary>
/// Something that damages a Shootable it hits.
/// </summary>
public interface IProjecile
{
    float DamageDeals { get; set; }

    void Hit();
}
