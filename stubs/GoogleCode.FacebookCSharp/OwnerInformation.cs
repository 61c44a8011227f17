// Stands in for the GoogleCode.FacebookCSharp library: the signed-in account.
namespace GoogleCode.FacebookCSharp
{
    public class OwnerInformation
    {
        public string UserID { get; set; }

        public string Name { get; set; }

        public string StatusText { get; set; }
    }
}
