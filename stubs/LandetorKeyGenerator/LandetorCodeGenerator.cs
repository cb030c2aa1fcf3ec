// Stand-in for the maker's licence key validator, which can't be had here. It refuses every
// serial, so the licence and trial checks of both pages stay in force; no key can be made.
namespace LandetorKeyGenerator
{
    public class LandetorCodeGenerator
    {
        public bool ValidateCode(string serial)
        {
            return false;
        }
    }
}
