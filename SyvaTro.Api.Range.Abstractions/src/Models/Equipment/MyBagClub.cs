/*
 * A bag item whose Data payload is club data holding a club head.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Equipment
{
    public class MyBagClub : MyBagItem<MyBagClubData>
    {
    }
}
