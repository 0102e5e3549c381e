/*
 * Index values meant for each Dox whose id is in DoxIds.
 */
using System;
using System.Collections.Generic;

namespace com.galnotia.sw.model.local.morpheus
{
    public class DoxsIndexs
    {
        public List<Guid> DoxIds { get; set; }

        public List<DoxIndex> DoxIndexs { get; set; }
    }

}
