/*
 * Upload input that carries only the identifier of the target directory.
 */
using System;

namespace com.galnotia.sw.model.local.morpheus
{
    public class DoxInput
    {
        public Guid DirectoryId { get; set; }
    }

}
