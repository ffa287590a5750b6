/*
 * Keyboard kinds, implicitly numbered from 0 in the order declared.
 */
namespace JalreVo.Helpers
{
    public enum KeyboardOptions
    {
        Chat,
        Default,
        Email,
        Numeric,
        Telephone,
        Text,
        Url
    }
}
