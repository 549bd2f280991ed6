/// <summary>
/// One shared instance of T, made on first use.
/// </summary>
public class Singleton<T> where T : class, new()
{
	static T _instance;

	public static T instance {
		get { return _instance ?? (_instance = new T()); }
		protected set { _instance = value; }
	}
}
