public class ClassDataBlock
{
}
