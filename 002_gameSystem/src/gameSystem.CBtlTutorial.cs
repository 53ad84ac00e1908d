public partial class gameSystem
{
    public partial class CBtlTutorial
    {
    }
}
