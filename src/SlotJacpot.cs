/// <summary>Pushed when a slot room's jackpot changes.</summary>
public class SlotJacpot
{
    public int roomId;
    public int jackpot;
}
