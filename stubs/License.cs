// Stand-in for the program's licence. There is no key and no licence service here: it always
// refuses, so the user's role is always the restricted one (Demo).
namespace SOFoundation
{
    public enum UserRole
    {
        Demo = 4
    }

    public sealed class License
    {
        public UserRole UserRole
        {
            get { return UserRole.Demo; }
        }
    }
}
