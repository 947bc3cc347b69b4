/// <summary>
/// The four counts that a getUserMessageCount reply carries.
/// </summary>
public class UserMessageCount
{
    public int countAchi;
    public int countTask;
    public int countCons;
    public int countMsg;
}
