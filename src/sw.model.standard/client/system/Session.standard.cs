/*
 * Session state from login; an empty Id stands for no session.
 */
using System;

namespace com.galnotia.sw.model.client.system
{
    public class Session
    {
        public Guid Id { get; set; }

        public bool IsAuthenticated { get; set; }

        public bool IsRegistered { get; set; }
    }

}
