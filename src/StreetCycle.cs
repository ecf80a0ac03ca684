/// <summary>
/// Pairs a street type with a count, both set through the constructor.
/// </summary>
public class StreetCycle
{
    public eStreetType Street;
    public int Cantidad;

    public StreetCycle(eStreetType type, int cantidad)
    {
        Street = type;
        this.Cantidad = cantidad;
    }

}
