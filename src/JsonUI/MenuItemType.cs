// Kinds of JSON menu items.
namespace JsonUI
{
    public enum MenuItemType
    {
        Button,
    }
}
