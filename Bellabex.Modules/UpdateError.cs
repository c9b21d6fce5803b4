/*
 * Result of an update: a code, a message and a nullable success flag. The default constructor sets
 * code -1, an empty message and null success.
 */
using System;

namespace Bellabex.Modules
{
    public class UpdateError
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public bool? Success { get; set; }

        public UpdateError()
        {
            Code = -1;
            Message = String.Empty;
            Success = null;
        }

        public UpdateError(int code, string message, bool? success)
        {
            Code = code;
            Message = message;
            Success = success;
        }
    }
}
