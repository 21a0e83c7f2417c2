public interface IPLDamageableFromPlanet
{
}
