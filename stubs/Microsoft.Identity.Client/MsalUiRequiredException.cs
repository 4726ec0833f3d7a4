// Stand-in for Microsoft.Identity.Client: thrown by a silent token request when the user has to
// sign in.
using System;

namespace Microsoft.Identity.Client
{
    public class MsalUiRequiredException : Exception
    {
        public MsalUiRequiredException(string errorCode, string errorMessage)
            : base(errorMessage)
        {
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; }
    }
}
