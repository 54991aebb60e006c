/*
 * Car record keyed by a Guid Id, which CarsController matches on.
 */
using System;

namespace DemosAPI.Models
{
    public class CarsModel
    {
        public Guid Id { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        public double Price { get; set; }
    }
}
