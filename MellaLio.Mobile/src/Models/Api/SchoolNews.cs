/*
 * A news entry with a title, message, image, up to three links, a contact email and phone, a
 * headline flag, and created and updated times. All of these are plain settable properties with no
 * validation.
 */
using AutoMapper;
using System;

namespace MellaLio.Mobile.Models.Api;

public class SchoolNews
{
    public int Id { get; set; }

    public string Title { get; set; }

    public string Message { get; set; }

    public string ImageFileName { get; set; }

    public string Link { get; set; }

    public string LinkTwo { get; set; }

    public string LinkThree { get; set; }

    public string EmailAddress { get; set; }

    public string PhoneNumber { get; set; }

    public bool IsHeadline { get; set; }

    public DateTime CreatedDate { get; set; }

    public DateTime UpdatedDate { get; set; }
}
