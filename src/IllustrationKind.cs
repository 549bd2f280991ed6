/// <summary>
/// Never is -1, so an unknown entry sorts below seen and owned.
/// </summary>
public enum IllustrationKind
{
    Never = -1, //沒看過  未知 (¿)
    Meet = 0,	//認識　看過
    Own = 1,	//擁有
}
