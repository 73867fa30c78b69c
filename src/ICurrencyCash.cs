/// <summary>
/// Money and gems amounts as integers that can be read and set.
/// </summary>
public interface ICurrencyCash
{
    int Money { get; set; }
    int Gems { get; set; }
}
