/*
 * Chat error codes with explicit values 1 to 3, so 0 is not a member.
 */
namespace T2PChat.Data
{
    public enum ChatErrorCode
    {
        LoginDuplicated = 1,
        NotLogin = 2,
        TargetOffLine = 3,
    }
}
