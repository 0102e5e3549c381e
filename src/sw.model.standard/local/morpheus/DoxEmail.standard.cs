/*
 * Pairs a recipient string with a list of document identifiers.
 */
using System;
using System.Collections.Generic;

namespace com.galnotia.sw.model.local.morpheus
{
    public class DoxEmail
    {
        public string To { get; set; }

        public List<Guid> DoxIds { get; set; }
    }

}
