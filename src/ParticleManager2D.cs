public class ParticleManager2D
{
    public int numLayers;

    public ParticleManager2D(int layers)
    {
        numLayers = layers;
    }
}
