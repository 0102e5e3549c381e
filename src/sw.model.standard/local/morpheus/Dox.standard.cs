/*
 * Document record: its identifier, its directory, its file name and a list of DoxIndex entries.
 */
using System;
using System.Collections.Generic;

namespace com.galnotia.sw.model.local.morpheus
{
    public class Dox
    {
        public Guid Id { get; set; }

        public Guid DirectoryId { get; set; }

        public string FileName { get; set; }

        public List<DoxIndex> DoxIndexs { get; set; }
    }

}
