/*
 * A directory identifier together with the documents listed for it.
 */
using System;
using System.Collections.Generic;

namespace com.galnotia.sw.model.local.morpheus
{
    public class DoxViewGrid
    {
        public Guid DirectoryId { get; set; }

        public List<Dox> Doxs { get; set; }
    }

}
