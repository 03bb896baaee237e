/*
 * Lists permission scope names; no values are assigned, so each member's number is its position
 * counted from zero.
 */
using UnityEngine;

namespace com.telrevik.vk {
    public enum Scopes
    {
        notify,
        friends,
        photos,
        audio,
        video,
        docs,
        notes,
        pages,
        status,
        offers,
        questions,
        wall,
        groups,
        messages,
        notifications,
        stats,
        ads,
        offline,
        nohttps,
        email
    }
}
