/*
 * Wraps a single Branches list, with no state or message field.
 */
using System.Collections.Generic;
using MiroVio.Models.Entities;

namespace MiroVio.Models.ApiModels
{
    public class BranchesResponse
    {
        public List<Branches> Branches { get; set; }
    }
}
