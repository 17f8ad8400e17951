/// <summary>
/// The rider at one moment of a run: a ghost replays these.
/// </summary>
public class Snapshot
{
	public float time;
	public float posX;
	public float posY;
	public float rotation;
	public float timeScale;
	public string spineAnimation;
}
