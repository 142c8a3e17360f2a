/// <summary>
/// Holds nothing: the constructor takes a layer count and keeps none of it.
/// </summary>
public class ParticleManager2D
{
    public ParticleManager2D(int layers)
    {
    }
}
