/*
 * Pairs a name with an integer value, and the second class groups such pairs under one catalogue;
 * neither class carries SQLite attributes.
 */
using System;
using System.Collections.Generic;

namespace ElvaLin.Model
{
    public class Stadistic
    {
        public String Name { get; set; }
        public int Value { get; set; }
    }

    public class StadisticCatalogueGenre
    {
        public Catalogue catalogue { get; set; }
        public List<Stadistic> stadistics { get; set; }
    }
}
