public interface IPlanetFireManager
{
}
