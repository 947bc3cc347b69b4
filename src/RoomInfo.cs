/// <summary>The table joined; chipType 1 is gold, 0 chip.</summary>
public class RoomInfo
{
    public int id;
    public int chipType;
}
