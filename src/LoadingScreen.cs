/// <summary>
/// Starts the music and loads the pets, then goes home after a second.
/// </summary>
public class LoadingScreen : GameScreen
{
    public const float LOAD_TIME = 1f;

    public float timer = -1f;

    public override bool Update(float elapsed)
    {
        if (base.Update(elapsed))
        {
            return true;
        }

        if (timer < 0)
        {
            game.PlayNextBackground(game.MUSIC_VOLUME);
            Characters.The();
            timer = LOAD_TIME;
            return false;
        }

        timer -= elapsed;
        if (timer <= 0)
        {
            game.GoToHome();
            return true;
        }
        return false;
    }
}
