/*
 * Exercises the friends list under Configuración: creating, editing and deleting friends, with
 * UserService checking what is stored. Deletion is also tried against a loan written straight
 * through LoanDao.
 */
using System.Linq;
using ElvaLin.BLL;
using ElvaLin.DAL;
using ElvaLin.Model;
using Xunit;

namespace ElvaLin.Tests
{
    public class FriendTests : AppTest
    {
        [Fact]
        public void FriendsAreListedAddedEditedAndDeletedUnlessALoanNamesThem()
        {
            Use("Configuración");
            Use("Amigos");
            Use("Crear");
            // An email without a domain part is refused; after the alert, only the Email entry is
            // corrected before saving.
            FillFriend("Ana", "555 1234", "ana@", "Amiga");
            AssertAlert("Al menos debes suministrar, nombre, teléfono, correo electrónico y saber si es amigo o amiga");
            Use("Email", "ana@example.com");
            Use("Guardar");
            Use("Crear");
            FillFriend("Luis", "555 9876", "luis@example.com", "Amigo");
            Assert.Contains("[2] Ana | ana@example.com\n[3] Luis | luis@example.com", Screen);

            Use("Ana | ana@example.com");
            Use("Email", "ana.maria@example.com");
            Use("Guardar");
            var ana = new UserService().GetUsers().First();
            // The stored avatar follows the chosen kind: Amiga gives friendGirl.png.
            Assert.Equal(("ana.maria@example.com", "Amiga", "friendGirl.png"), (ana.Email, ana.Genre, ana.Avatar));
            Assert.Equal(2, new UserService().GetUsers().Count);

            using (var dao = new LoanDao())
            {
                // A loan already marked returned, for a book id that was never added, is still
                // enough for the delete to be refused.
                dao.Create(new Loan { UserId = ana.UserId, BookId = 1, IsReturn = true });
            }
            Use("Ana | ana.maria@example.com");
            Use("Eliminar");
            Answer("Seguro");
            AssertAlert("No es posible eliminar a tu Amiga porque tiene libros prestados");
            Back();

            Use("Luis | luis@example.com");
            Use("Eliminar");
            Answer("Seguro");
            Assert.Equal(new[] { "Ana" }, new UserService().GetUsers().Select(u => u.Name));
            Assert.DoesNotContain("Luis", Screen);
        }
    }
}
