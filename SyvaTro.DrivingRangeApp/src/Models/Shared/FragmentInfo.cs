/*
 * Pairs a fragment type with an MvvmCross navigation request and exposes the request's view model
 * type, so the request must be non-null.
 */
using System;
using MvvmCross.ViewModels;

namespace SyvaTro.DrivingRangeApp.Models.Shared;

public class FragmentInfo
{
    public Type FragmentType { get; }
    public Type ViewModelType { get; }
    public MvxViewModelRequest Request { get; }


    public FragmentInfo(Type fragmentType, MvxViewModelRequest request)
    {
        FragmentType = fragmentType;
        ViewModelType = request.ViewModelType;
        Request = request;
    }
}
