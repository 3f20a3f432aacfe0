/*
 * Builds a fixed in-memory list of four category entries with Values "1" to "4" and Type
 * "Category". Nothing is read or stored, and no Id is set.
 */
using System;
using System.Collections.Generic;
using ElvaLin.Model;

namespace ElvaLin.BLL
{
    public class CategoryService
    {
        public List<Domain> GetAllCategories()
        {
            var categories = new List<Domain>();

            categories.Add(new Domain { Name = "Últimas adquisiciones", Value = "1", Type = "Category" });
            categories.Add(new Domain { Name = "Favoritos", Value = "2", Type="Category"});
            categories.Add(new Domain { Name = "En Préstamo", Value = "3", Type="Category"});
            categories.Add(new Domain { Name = "Los más prestados", Value = "4", Type="Category"});

            return categories;
        }
    }
}
