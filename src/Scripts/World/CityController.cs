/// <summary>
/// Pairs a city with its bank controller and initializes the bank from the city's Bank data.
/// </summary>
public class CityController
{
    public City model { get; private set; }
    public BankController Bank { get; private set; }

    public CityController(City model, BankController bank)
    {
        this.model = model;
        Bank = bank;
        bank.Initialize(model.Bank);
    }
}
