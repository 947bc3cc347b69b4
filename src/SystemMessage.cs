/// <summary>
/// One message text; newHeadLine pushes one, and headlines join several.
/// </summary>
public class SystemMessage
{
    public string content;
}
