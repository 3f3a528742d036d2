/*
 * Permission bit flags combined with |, e.g. Friends | Photos is 6. All is 0, so OR-ing it into a
 * mask changes nothing.
 */
using System;

namespace ApiCore
{
    // http://vk.com/dev/permissions
	[Flags]
    public enum SBSettings: int
    {
		All = 0,
 		Notice = 1,
		Friends = 2,
		Photos = 4,
		Audio = 8,
		Video = 16,
		Matches = 32,
		Questions = 64,
		Wiki = 128,
		LeftMenu = 256,
		WallPublishing = 512,
		Status = 1024,
		Notes = 2048
    }
}
