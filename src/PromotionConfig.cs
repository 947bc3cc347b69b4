/// <summary>
/// The getPromotionConfigure reply, whose data holds the login day counts.
/// </summary>
public class PromotionConfig
{
    public DailyLogin data;
}
