/*
 * One index value of a Dox, keyed by the id of its item index.
 */
using System;

namespace com.galnotia.sw.model.local.morpheus
{
    public class DoxIndex
    {
        public Guid ItemIndexId { get; set; }

        public string Value { get; set; }
    }

}
