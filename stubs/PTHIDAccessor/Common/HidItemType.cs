// Stand-in for the device maker's HID access library: only the item type that the program asks for.
namespace PTHIDAccessor.Common
{
    public enum HidItemType
    {
        HidInput,
    }
}
