/// <summary>
/// A Singleton-based class whose Start and Update methods are both empty.
/// </summary>
public class CreateOneActionData : Singleton<CreateOneActionData> {
    void Start () {
	
	}
	
	void Update () {
	
	}
}
