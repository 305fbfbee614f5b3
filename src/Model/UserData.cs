/*
 * Stored message in the UserData set, with a sender address, a plain body and a DateTime.
 */
using System;

namespace webHookApi.Model
{
    public class UserData
    {
        public int Id { get; set; }
        public string FromAddress { get; set; }
        public string BodyPlain { get; set; }
        public DateTime DateTime { get; set; }
    }
}
