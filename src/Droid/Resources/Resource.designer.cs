namespace Mobile.Droid
{
    public partial class Resource
    {
        public partial class Layout
        {
            public const int tabs = 0x7f030000;
            public const int toolbar = 0x7f030001;
        }
    }
}
