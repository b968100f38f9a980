/// <summary>
/// Scene's lane loader sets LongCar for 'L' cells, and Car for 'C' and 'F'.
/// </summary>
public enum TypeOfCar
{
	Car,
	LongCar
}
