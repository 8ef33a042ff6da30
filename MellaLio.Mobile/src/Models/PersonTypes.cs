/*
 * Person kinds; Student is 0, so an unset person reads as Student.
 */
namespace MellaLio.Mobile.Models;

public enum PersonTypes
{
    Student = 0,
    Staff = 1
}
